using System.Collections.Generic;
using UnityEngine;

namespace OBTETEC
{
/// <summary>The grid of a loaded level, Grid[column, row] with row 0 on top; blocks and overlays live under BoardRoot.</summary>
public class Board
{
	public BlockSpace[,] Grid { get; private set; }
	public int RowCount { get; private set; }
	public int ColumnCount { get; private set; }
	public Transform BoardRoot { get; private set; }
	public LevelData CurrentLevel { get; private set; }

	public Board(LevelData _Level, Transform _Root)
	{
		CurrentLevel = _Level;
		BoardRoot = _Root;
		ColumnCount = _Level.Width;
		RowCount = _Level.Height;
		Grid = new BlockSpace[ColumnCount, RowCount];
		for (int col = 0; col < ColumnCount; col++)
			for (int row = 0; row < RowCount; row++)
				Grid[col, row] = new BlockSpace(this, col, row);
		for (int row = 0; row < RowCount; row++)
			for (int col = 0; col < ColumnCount; col++)
				Grid[col, row].Init(_Level.GridData[col, row]);
	}

	public List<Block> GetAllBlocks()
	{
		List<Block> blocks = new List<Block>();
		foreach (BlockSpace space in Grid)
			if (space.Content != null)
				blocks.Add(space.Content);
		return blocks;
	}

	public void RemoveAlarmBlock()
	{
		foreach (BlockSpace space in Grid)
		{
			if (space.Content is Alarm)
			{
				space.ClearFromBoard();
				space.Content = null;
			}
		}
		Refill();
	}

	/// <summary>Blocks fall from the bottom up, the drop weights follow the board, then empty open cells get new pieces from above.</summary>
	public void Refill()
	{
		for (int row = RowCount - 2; row >= 0; row--)
			for (int col = 0; col < ColumnCount; col++)
				Grid[col, row].MakeBlockFallIfPossible();
		ItemDropManager.Instance.UpdateBlockCountOnBoard(CurrentLevel);
		for (int col = 0; col < ColumnCount; col++)
		{
			int spawned = 0;
			for (int row = RowCount - 1; row >= 0; row--)
			{
				BlockSpace space = Grid[col, row];
				if (space.Type == BlockSpaceType.Normal && space.Content == null && !space.IsHaveSolidAbove())
					space.GenerateItem(true, ++spawned);
			}
		}
	}
}
}
