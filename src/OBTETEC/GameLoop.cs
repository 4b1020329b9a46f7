using System;

namespace OBTETEC
{
/// <summary>The game's state; setting it drives the flow between the map and a level.</summary>
public static class GameLoop
{
	private static GameState s_State = GameState.Map;

	public static event Action OnWin;
	public static event Action OnLose;
	public static event Action OnMapState;

	/// <summary>Levels won since the rate window last closed.</summary>
	public static int PassLevelCounter { get; set; }

	public static GameState State
	{
		get { return s_State; }
		set
		{
			s_State = value;
			switch (value)
			{
				case GameState.PrepareGame:
					LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentMode, null, null);
					break;
				case GameState.PreFailed:
					MenuManager menus = MonoBehaviourSingleton<MenuManager>.Instance;
					PreFailed menu = GameData.GetOpenLevelType() == ChallengeManager.LevelType ? menus.GetMenu<PreFailedChallenge>() : menus.GetMenu<PreFailed>();
					menu.OnPreLose();
					break;
				case GameState.GameOver:
					Raise(OnLose);
					break;
				case GameState.Win:
					PassLevelCounter++;
					Raise(OnWin);
					break;
				case GameState.Map:
					Raise(OnMapState);
					break;
			}
		}
	}

	// A new start of the game in the same process begins from the map with no listeners, as a fresh load would.
	internal static void Reset()
	{
		OnWin = OnLose = OnMapState = null;
		s_State = GameState.Map;
		PassLevelCounter = 0;
	}

	private static void Raise(Action _Event)
	{
		if (_Event != null)
			_Event();
	}
}
}
