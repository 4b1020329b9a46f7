/*
 * Runs a multi-level challenge. Awake reads its data and fixes its start time; Open or a win
 * points the open level and the challenge menus at the current step; the last win pays the
 * rewards. m_Completed is the shared step index that Open, SetLevel and HandleWin read or reset.
 * The game-loop handlers stay subscribed only while the component is enabled, and the ad handler
 * from Start until destruction.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
	public const string LevelType = "Challenge";

	[SerializeField] private MenuFailed[] m_FailedMenus;

	private int m_Completed;

	public Challenge CurrentChallenge { get; private set; }

	private void Awake()
	{
		CurrentChallenge = JsonConvert.DeserializeObject<Challenge>(Resources.Load<TextAsset>("Challenge").text);
		// The start is saved per seed, so a challenge with a new seed starts its own clock, while
		// reopening the game keeps the first start.
		string key = "ChallengeStart" + CurrentChallenge.seed;
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetString(key, DateTime.Now.Ticks.ToString());
		}
		CurrentChallenge.start = new DateTime(long.Parse(PlayerPrefs.GetString(key)));
	}

	private void OnEnable()
	{
		OBTETEC.GameLoop.OnWin += HandleWin;
		OBTETEC.GameLoop.OnLose += HandleLose;
	}

	private void Start()
	{
		AdsManager.Instance.VideoEnded += HandleVideoEnded;
	}

	private void OnDisable()
	{
		OBTETEC.GameLoop.OnWin -= HandleWin;
		OBTETEC.GameLoop.OnLose -= HandleLose;
	}

	private void OnDestroy()
	{
		if (AdsManager.Instance != null)
		{
			AdsManager.Instance.VideoEnded -= HandleVideoEnded;
		}
	}

	// Starts the challenge from its first level: the play menu of that level opens.
	public void Open()
	{
		m_Completed = 0;
		SetLevel();
		MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<MenuPlayChallenge>();
	}

	public void OnRetry()
	{
		SetLevel();
	}

	private void SetLevel()
	{
		int count = CurrentChallenge.levelPositions.Length;
		// m_Completed must stay below levelPositions.Length here; HandleWin calls this only while
		// it does.
		GameData.SetOpenLevel(CurrentChallenge.levelPositions[m_Completed], LevelType);
		// Step number and levels left: with 5 levels and 2 completed, this is ChallengeLevel(3,
		// 3), and all three menus share this one instance.
		ChallengeLevel level = new ChallengeLevel(m_Completed + 1, count - m_Completed);
		MenuManager menus = MonoBehaviourSingleton<MenuManager>.Instance;
		menus.GetMenu<MenuPlayChallenge>().ChallengeLevel = level;
		menus.GetMenu<MenuPauseChallenge>().ChallengeLevel = level;
		menus.GetMenu<MenuFailedChallenge>().ChallengeLevel = level;
	}

	private void HandleWin()
	{
		// Wins of regular levels also raise OnWin, so they are ignored here.
		if (GameData.GetOpenLevelType() != LevelType)
		{
			return;
		}
		m_Completed++;
		if (m_Completed < CurrentChallenge.levelPositions.Length)
		{
			SetLevel();
			MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<MenuPlayChallenge>(false);
			return;
		}
		InitScript init = InitScript.Instance;
		init.AddCoins(ItemSource.challengeReward, CurrentChallenge.rewardCoinCount);
		init.SetInfiniteLivesEndTime(ItemSource.challengeReward, CurrentChallenge.minutesOfUnlimitedLives);
		for (int i = 0; i < CurrentChallenge.rewardPowerupOrBoosterCount; i++)
		{
			// Random.Range with ints excludes the upper bound, so the +1 lets YarnBall be drawn
			// along with every value from blockSwap up.
			init.AddBoost(ItemSource.challengeReward, (BoostType)UnityEngine.Random.Range((int)BoostType.blockSwap, (int)BoostType.YarnBall + 1), 1);
		}
		// A later Open or win then starts again from the first level.
		m_Completed = 0;
	}

	// The menus start inactive, so the game over is handed to them here: a failed menu of the level's type,
	// or the level-start menu again for a regular level.
	private void HandleLose()
	{
		foreach (MenuFailed menu in m_FailedMenus)
		{
			menu.OnLose();
		}
		if (GameData.GetOpenLevelType() == "Levels")
		{
			MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<MenuPlay>(false);
		}
	}

	// A RetryCTC ad watched to the end while the challenge's failed menu is open gives the challenge its one retry.
	private void HandleVideoEnded(bool watched)
	{
		MenuManager menus = MonoBehaviourSingleton<MenuManager>.Instance;
		if (watched && menus.IsOpen<MenuFailedChallenge>() && GameData.GetLastWatchedVideoCtcSeed() != CurrentChallenge.GetSeed())
		{
			GameData.SetLastWatchedVideoCtcSeed(CurrentChallenge.GetSeed());
			menus.GetMenu<MenuFailedChallenge>().Retry();
		}
	}
}
