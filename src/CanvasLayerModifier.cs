using UnityEngine;

// Lifts a HUD counter's canvas to another sorting layer and order, and puts it back.
[RequireComponent(typeof(Canvas))]
public class CanvasLayerModifier : MonoBehaviour
{
	Canvas m_Canvas;
	bool m_Override;
	int m_Order, m_Layer;

	void Awake()
	{
		m_Canvas = GetComponent<Canvas>();
		m_Override = m_Canvas.overrideSorting;
		m_Order = m_Canvas.sortingOrder;
		m_Layer = m_Canvas.sortingLayerID;
	}

	public void UpdateLayer(int sortingOrder, string sortingLayerName)
	{
		m_Canvas.overrideSorting = true;
		m_Canvas.sortingOrder = sortingOrder;
		m_Canvas.sortingLayerName = sortingLayerName;
	}

	public void ResetLayer()
	{
		m_Canvas.overrideSorting = m_Override;
		m_Canvas.sortingOrder = m_Order;
		m_Canvas.sortingLayerID = m_Layer;
	}

	// In play the counter no longer sorts on its own: it falls back to its parent canvas.
	public void DeactiveLayer()
	{
		ResetLayer();
		m_Canvas.overrideSorting = false;
	}
}
