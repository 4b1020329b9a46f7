// Stand-in for the Unity engine: UnityEngine.UI components and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => m_Listeners.Add(call);
		public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
		public void RemoveAllListeners() => m_Listeners.Clear();

		/// <summary>
		/// Only listeners added at run time are called here, whereas Unity's UnityEvent also calls
		/// persistent listeners set in the Inspector.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction a in m_Listeners.ToArray())
				a();
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		Color m_Color = Color.white;

		public Color color { get => m_Color; set => m_Color = value; }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		float m_FillAmount = 1;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;
	}

	public class ScrollRect : MonoBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[SerializeField]
		MovementType m_MovementType = MovementType.Elastic;

		public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
	}

	public class ContentSizeFitter : MonoBehaviour
	{
	}

	public class HorizontalLayoutGroup : MonoBehaviour
	{
		public void SetLayoutHorizontal()
		{
		}
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Does nothing here, whereas Unity recomputes the layout under the root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
