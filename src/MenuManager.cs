using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tracks the open menus and a waiting queue, and shows the shared overlay while any menu is open.
/// StackMenu opens a menu at once, even over others. QueueMenu only adds to the queue, and Update
/// opens its head, one per frame, once nothing is open. Menus are found lazily among all objects in
/// the active scene, inactive ones included.
/// </summary>
public class MenuManager : MonoBehaviourSingleton<MenuManager>
{
	[SerializeField] private Canvas m_Overlay;

	private List<Menu> m_menus;
	private readonly List<Menu> m_open = new List<Menu>();
	private readonly List<Menu> m_queue = new List<Menu>();
	private int m_overlayLayer;
	private float m_overlayZ;

	private void Awake()
	{
		m_overlayLayer = m_Overlay.sortingLayerID;
		m_overlayZ = m_Overlay.transform.localPosition.z;
		m_Overlay.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (m_open.Count == 0 && m_queue.Count > 0)
		{
			Menu next = m_queue[0];
			m_queue.RemoveAt(0);
			Open(next);
		}
	}

	public T GetMenu<T>() where T : Menu
	{
		// The scene is scanned again when the cache is empty or holds no live menu of exactly type
		// T. Only the exact type matches, so a subclass does not answer a request for its base.
		if (m_menus == null || m_menus.All(m => m == null || m.GetType() != typeof(T)))
		{
			m_menus = SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Menu>(true)).ToList();
		}
		return (T)m_menus.FirstOrDefault(m => m != null && m.GetType() == typeof(T));
	}

	public T StackMenu<T>() where T : Menu
	{
		T menu = GetMenu<T>();
		StackMenu(menu);
		return menu;
	}

	public void StackMenu(Menu menu)
	{
		// A stacked menu is taken out of the queue, so it will not open a second time later.
		m_queue.Remove(menu);
		Open(menu);
	}

	public T QueueMenu<T>(bool first = false) where T : Menu
	{
		T menu = GetMenu<T>();
		m_queue.Remove(menu);
		// Queuing a menu again moves it instead of adding it twice. With first, it goes to the
		// head and opens next.
		m_queue.Insert(first ? 0 : m_queue.Count, menu);
		return menu;
	}

	public void CloseMenu<T>() where T : Menu
	{
		Menu menu = m_open.FirstOrDefault(m => m.GetType() == typeof(T));
		if (menu != null)
		{
			CloseMenu(menu);
		}
	}

	// Menus close at once here, so the immediate flag that some callers pass changes nothing.
	public void CloseMenu(Menu menu, bool immediate = false)
	{
		if (!m_open.Remove(menu))
		{
			return;
		}
		menu.CloseWindow();
		menu.gameObject.SetActive(false);
		// Closing puts back the sorting layer and depth that Awake saved, undoing any
		// OverrideOverlaySortingLayer call.
		OverrideOverlaySortingLayer(m_overlayLayer, m_overlayZ);
		m_Overlay.gameObject.SetActive(m_open.Count > 0);
	}

	public bool IsOpen<T>() where T : Menu
	{
		return m_open.Any(m => m.GetType() == typeof(T));
	}

	public bool IsMenuOpen()
	{
		return m_open.Count > 0;
	}

	public bool ShouldBlockAction()
	{
		return m_open.Any(m => m.BlockAction());
	}

	public void DisplayLifeShop()
	{
		ShopManager.Instance.ShowShopMenu();
	}

	public void OverrideOverlaySortingLayer(int sortingLayerID, float z)
	{
		m_Overlay.sortingLayerID = sortingLayerID;
		Vector3 pos = m_Overlay.transform.localPosition;
		m_Overlay.transform.localPosition = new Vector3(pos.x, pos.y, z);
	}

	private void Open(Menu menu)
	{
		// A menu that is already open is left as it is and not moved to the front.
		if (m_open.Contains(menu))
		{
			return;
		}
		m_open.Add(menu);
		m_Overlay.gameObject.SetActive(true);
		// As the last sibling, the menu draws above the other menus under the same parent.
		menu.transform.SetAsLastSibling();
		menu.gameObject.SetActive(true);
		menu.OpenWindow();
	}
}
