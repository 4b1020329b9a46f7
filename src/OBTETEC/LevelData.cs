using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OBTETEC
{
/// <summary>A level file of Resources/Levels: the squares row by row from the top, the drop groups, moves and goals.</summary>
public class LevelData
{
	public int Width;
	public int Height;
	public int Moves;
	public int WeightBonus;
	public LevelSquare[][] Squares;
	public List<BlockGroup> BlockGroups = new List<BlockGroup>();
	public Dictionary<CollectGoal, int> Goals = new Dictionary<CollectGoal, int>();
	public Dictionary<ToyGoal, int> ToyGoals = new Dictionary<ToyGoal, int>();

	/// <summary>Indexed [column, row]; squares missing from the file are Empty.</summary>
	public LevelSquare[,] GridData { get; private set; }

	[OnDeserialized]
	void OnDeserialized(StreamingContext _Context)
	{
		GridData = new LevelSquare[Width, Height];
		for (int col = 0; col < Width; col++)
			for (int row = 0; row < Height; row++)
				GridData[col, row] = row < Squares.Length && col < Squares[row].Length ? Squares[row][col] : new LevelSquare();
	}
}
}
