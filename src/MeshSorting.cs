/*
 * Copies the set sorting layer and order onto the renderer each time it is enabled, in edit mode
 * too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshSorting : MonoBehaviour {
	[SerializeField] private string m_sortingLayer;
	[SerializeField] private int m_sortingOrder;
	[SerializeField] private Renderer m_renderer;

	private void OnEnable()
	{
		m_renderer.sortingLayerName = m_sortingLayer;
		m_renderer.sortingOrder = m_sortingOrder;
	}
}
