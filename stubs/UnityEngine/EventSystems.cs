// Stand-in for the Unity engine: pointer event handlers and data.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public class PointerEventData
	{
		Camera m_Camera;

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		/// <summary>
		/// Unlike Unity's read-only property, this one is settable and defaults to Camera.main.
		/// </summary>
		public Camera pressEventCamera { get => m_Camera != null ? m_Camera : Camera.main; set => m_Camera = value; }
	}
}
