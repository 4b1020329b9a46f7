/*
 * Shows one pooled level marker on the world map. Other code sets its public fields, then calls
 * UpdateAppearance to turn them into star and sprite visuals. A click on the paw goes through
 * SelectLevel, which drops the click while the touch lock is held or the map is scrolling.
 * Otherwise it passes the 1-based number, mode and chunk to LevelsMap.OnLevelSelected.
 */
using OBTETEC;
using UnityEngine;
using UnityEngine.UI;

public class LevelReachedEventArgs : System.EventArgs
{
	public readonly int Number;
	public readonly WorldChunk Chunk;
	public readonly LevelManager.Mode Mode;

	public LevelReachedEventArgs(int number, LevelManager.Mode mode, WorldChunk chunk)
	{
		Number = number;
		Chunk = chunk;
		Mode = mode;
	}
}

public class MapLevel : PooledObject
{
	[SerializeField] private Sprite NormalSprite;
	[SerializeField] private Sprite NormalLockedSprite;
	[SerializeField] private Sprite GoldenSprite;
	[SerializeField] private Sprite GoldenLockedSprite;
	[SerializeField] private Sprite NostalgicSprite;
	[SerializeField] private Sprite HardSprite;
	[SerializeField] private Transform Star1;
	[SerializeField] private Transform Star2;
	[SerializeField] private Transform Star3;
	[SerializeField] private Text Text;
	[SerializeField] private Button Paw;
	[HideInInspector] public bool IsLocked;
	[HideInInspector] public bool IsGolden;
	[HideInInspector] public bool IsMemoryMode;
	[HideInInspector] public int StarCount;
	[HideInInspector] public WorldChunk Chunk;
	[HideInInspector] public float CatOnTheMapSizeMultiplier = 1f;

	private int m_Index;
	private Vector3 m_InitialScale;

	private void Awake() {
		// Caching the original scale lets repeated UpdateAppearance calls scale from it, so the
		// multiplier is never applied on top of itself.
		m_InitialScale = Paw.transform.localScale;
	}

	private void Start() {
		Paw.onClick.AddListener(HandleSelectLevel);
	}

	public int Index
	{
		get
		{
			return m_Index;
		}
		set
		{
			m_Index = value;
			// The label shows Number, so index 0 displays 1.
			Text.text = Number.ToString();
		}
	}

	[HideInInspector]
	public int Number
	{
		get
		{
			return m_Index + 1;
		}
	}

	public void UpdateAppearance()
	{
		Star1.gameObject.SetActive(StarCount >= 1);
		Star2.gameObject.SetActive(StarCount >= 2);
		Star3.gameObject.SetActive(StarCount >= 3);

		// Memory mode takes priority over both the lock and golden flags.
		if (IsMemoryMode)
		{
			Paw.GetComponent<Image>().sprite = NostalgicSprite;
		}
		else
		{
			// For example, locked and golden gives GoldenLockedSprite, while unlocked and not
			// golden gives NormalSprite.
			Paw.GetComponent<Image>().sprite = !IsLocked
				? !IsGolden ? NormalSprite : GoldenSprite
				: !IsGolden ? NormalLockedSprite : GoldenLockedSprite;
		}

		Paw.transform.localScale = m_InitialScale * CatOnTheMapSizeMultiplier;
	}

	public Transform GetPaw()
	{
		return Paw.transform;
	}

	public void HideStars()
	{
		Star1.gameObject.SetActive(false);
		Star2.gameObject.SetActive(false);
		Star3.gameObject.SetActive(false);
	}

	public void SelectLevel(bool ignoreScrolling = false)
	{
		if (TouchLockSingletonAdapter.Instance.TouchLock.IsLocked)
		{
			return;
		}

		// Passing true skips the scroll check so a level can be chosen even while the map moves. A
		// missing WorldMapScrolling also counts as not scrolling.
		if (!ignoreScrolling)
		{
			WorldMapScrolling worldMapScrolling = FindObjectOfType<WorldMapScrolling>();

			if (worldMapScrolling && worldMapScrolling.IsScrolling)
			{
				return;
			}
		}

		LevelManager.Mode mode = IsMemoryMode ? LevelManager.Mode.Memory : LevelManager.Mode.Default;

		LevelsMap.OnLevelSelected(Number, mode, Chunk);
	}

	private void HandleSelectLevel()
	{
		SelectLevel();
	}
}
