/*
 * Builds one MapLevel for each level in the world data and stacks them upward. It sets their lock,
 * gold, memory and star state now, and again each time GameLoop enters Map. OnDestroy removes the
 * handler, so the static event stops calling into a destroyed chunk.
 */
using UnityEngine;
using UnityEngine.UI;

// A stretch of the world map: a level button for each level of the world data, refreshed on each return to the map.
public class WorldChunk : MonoBehaviour
{
	[SerializeField] private MapLevel m_LevelPrefab;
	[SerializeField] private float m_Spacing = 200f;

	private MapLevel[] m_Levels;

	private void Start()
	{
		m_Levels = new MapLevel[InitScript.Instance.WorldData.LevelCount];
		for (int i = 0; i < m_Levels.Length; i++)
		{
			MapLevel level = Instantiate(m_LevelPrefab, transform);
			level.name = "Level" + (i + 1);
			// Level i sits at i * m_Spacing, so with the default spacing the third level sits at
			// 400.
			level.transform.localPosition = new Vector3(0f, i * m_Spacing, 0f);
			level.Index = i;
			level.Chunk = this;
			m_Levels[i] = level;
		}
		Refresh();
		OBTETEC.GameLoop.OnMapState += Refresh;
	}

	private void OnDestroy()
	{
		OBTETEC.GameLoop.OnMapState -= Refresh;
	}

	private void Refresh()
	{
		WorldData world = InitScript.Instance.WorldData;
		foreach (MapLevel level in m_Levels)
		{
			level.IsLocked = level.Number > GameData.GetLastUnlockedLevelUnclamped();
			level.IsGolden = world.IsGoldLevel(level.Number);
			level.IsMemoryMode = world.IsMemoryLevel(level.Number);
			level.StarCount = GameData.GetStars(level.Number);
			level.UpdateAppearance();
			level.GetPaw().GetComponent<Button>().interactable = !level.IsLocked;
		}
	}
}
