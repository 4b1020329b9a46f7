/*
 * Counts down on screen to an end time set from a remaining span, showing hours, minutes and
 * seconds and stopping at zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CatTreeTimer : MonoBehaviour
{
	[SerializeField] private Text m_Text;
	private DateTime m_End;

	public void SetTimer(TimeSpan remaining)
	{
		m_End = DateTime.Now + remaining;
		Update();
	}

	private void Update()
	{
		TimeSpan t = m_End - DateTime.Now;
		if (t < TimeSpan.Zero)
		{
			t = TimeSpan.Zero;
		}
		// Hours are not wrapped at 24: 26 h 5 min shows as "26:05:00".
		m_Text.text = string.Format("{0}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
	}
}
