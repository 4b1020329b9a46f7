using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OBTETEC;
using UnityEngine;

/// <summary>Loads a level file into the board under gameField and keeps the level's moves; BackToMap leaves it.</summary>
public class LevelManager : MonoBehaviourSingleton<LevelManager>
{
	public enum Mode { Default, Memory }

	public static GoalManager GoalManager { get; private set; }

	public GameObject gameField;

	private int m_RemainingMoves;

	public Mode CurrentMode { get; private set; }
	public Board Board { get; private set; }
	public LevelData CurrentLevel { get; private set; }
	public int LoseStreak { get; set; }

	/// <summary>Running out of moves while playing brings the pre-lose offer.</summary>
	public int RemainingMoves
	{
		get { return m_RemainingMoves; }
		set
		{
			m_RemainingMoves = value;
			if (value <= 0 && GameLoop.State == GameState.Playing)
				GameLoop.State = GameState.PreFailed;
		}
	}

	/// <summary>Loads Resources/Levels/Level{_Level}.json, by default the open level; _OnLoaded runs once it is loaded.
	/// A reload after a game over (a retry) waits for Play: the state stays GameOver.</summary>
	public void LoadLevel(Mode _Mode, int? _Level, Action _OnLoaded)
	{
		CurrentMode = _Mode;
		ClearBoard();
		CurrentLevel = JsonConvert.DeserializeObject<LevelData>(Resources.Load<TextAsset>("Levels/Level" + (_Level ?? GameData.GetOpenLevel())).text);
		gameField.SetActive(true);
		GameDirector director = new GameDirector(CurrentLevel);
		ItemDropManager drops = new ItemDropManager();
		Board = new Board(CurrentLevel, gameField.transform);
		drops.Initialize(CurrentLevel.BlockGroups, CurrentLevel.Goals, CurrentLevel.ToyGoals);
		director.ChangeDropGroup(CurrentLevel.BlockGroups.FindLast(g => g.UseForDrop && g.Conditions.Count == 0));
		drops.UpdateBlockCountOnBoard(CurrentLevel);
		GoalManager = new GoalManager(CurrentLevel.Goals);
		m_RemainingMoves = CurrentLevel.Moves;
		if (GameLoop.State != GameState.GameOver)
			GameLoop.State = GameState.Playing;
		if (_OnLoaded != null)
			_OnLoaded();
	}

	public void BackToMap()
	{
		ClearBoard();
		gameField.SetActive(false);
		GameLoop.State = GameState.Map;
	}

	/// <summary>The lose-streak reward: each power-up replaces a random plain block (a yarn ball keeps its colour).</summary>
	public void ReplaceRandomNormalBlock(BoostType[] _PowerUps)
	{
		List<BlockSpace> spaces = Board.Grid.Cast<BlockSpace>().Where(s => s.Content is NormalBlock).ToList();
		foreach (BoostType powerUp in _PowerUps)
		{
			if (spaces.Count == 0)
				return;
			BlockSpace space = spaces[UnityEngine.Random.Range(0, spaces.Count)];
			BlockType type = powerUp == BoostType.Mouse ? ItemDropManager.Instance.GetRandomMouseType()
				: powerUp == BoostType.Dynamite ? BlockType.Dynamite
				: powerUp == BoostType.YarnBall ? (BlockType)Enum.Parse(typeof(BlockType), "YarnBall_" + space.Content.BlockType)
				: BlockType.Empty;
			if (type == BlockType.Empty)
				continue;
			spaces.Remove(space);
			Destroy(space.TransformInto(type).gameObject);
		}
	}

	private void ClearBoard()
	{
		foreach (Transform child in gameField.transform)
			Destroy(child.gameObject);
		Board = null;
	}
}
