using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The stars toward the next star chest, saved. Stars won on levels (each level's best) are counted once, the
/// first time the bar asks after them; stars added and not yet shown flying into the bar are pending.
/// </summary>
public class StarInventory : MonoBehaviour
{
	[SerializeField] private int m_MaxStars = 20;

	public event Action<int> OnStarsLoaded;

	private int Stars
	{
		get { return PlayerPrefs.GetInt("StarInventory", 0); }
		set { PlayerPrefs.SetInt("StarInventory", value); }
	}

	private int Pending
	{
		get { return PlayerPrefs.GetInt("StarInventoryPending", 0); }
		set { PlayerPrefs.SetInt("StarInventoryPending", value); }
	}

	void Start()
	{
		OnStarsLoaded?.Invoke(GetCurrentStars());
	}

	public int GetMaxStars() => m_MaxStars;
	public int GetCurrentStars() => Mathf.Min(Stars, m_MaxStars);
	public int GetCurrentStarsUnclamped() => Stars;

	private int StarsWonOnLevels() => Enumerable.Range(1, GameData.GetLastUnlockedLevelUnclamped()).Sum(GameData.GetStars);

	public bool HasNewHighScoreOnLevel()
	{
		return StarsWonOnLevels() > PlayerPrefs.GetInt("StarInventoryCounted", 0) || Pending > 0;
	}

	public void AddStar(int count)
	{
		Stars += count;
		Pending += count;
		PlayerPrefs.Save();
	}

	public int ConsumePendingStars()
	{
		int won = StarsWonOnLevels();
		AddStar(won - PlayerPrefs.GetInt("StarInventoryCounted", 0));
		PlayerPrefs.SetInt("StarInventoryCounted", won);
		int pending = Pending;
		Pending = 0;
		PlayerPrefs.Save();
		return pending;
	}

	public void OpenChest()
	{
		Stars -= m_MaxStars;
		PlayerPrefs.Save();
	}
}
