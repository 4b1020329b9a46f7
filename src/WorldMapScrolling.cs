/*
 * Reads mouse button 0 each frame. Scrolling starts once the pointer has moved m_Threshold pixels
 * vertically from the press, then m_Content follows each frame's vertical delta until release.
 * OnScrollChange reports the start and the stop.
 */
using System;
using UnityEngine;

// Drags the map's content vertically; a press that moves past the threshold scrolls until it is released.
public class WorldMapScrolling : MonoBehaviour
{
	[SerializeField] private Transform m_Content;
	[SerializeField] private float m_Threshold = 20f;

	private bool m_Pressed;
	private Vector3 m_Last;

	public bool IsScrolling { get; private set; }

	public event Action<bool> OnScrollChange;

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_Pressed = true;
			m_Last = Input.mousePosition;
		}
		if (m_Pressed)
		{
			float dy = Input.mousePosition.y - m_Last.y;
			if (!IsScrolling && Mathf.Abs(dy) >= m_Threshold)
			{
				SetScrolling(true);
			}
			if (IsScrolling)
			{
				m_Content.localPosition += new Vector3(0f, dy, 0f);
				// m_Last follows the pointer only while scrolling, so the first scrolling frame
				// moves the content by the whole distance since the press, for example 25 pixels.
				m_Last = Input.mousePosition;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			m_Pressed = false;
			if (IsScrolling)
			{
				SetScrolling(false);
			}
		}
	}

	private void SetScrolling(bool scrolling)
	{
		IsScrolling = scrolling;
		OnScrollChange?.Invoke(scrolling);
	}
}
