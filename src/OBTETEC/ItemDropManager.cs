/*
 * Chooses which block type drops into a board cell. Initialize splits the level's groups into
 * conditional groups, each wrapped in a BlockGroupConditionCheck, and one default group, and
 * builds a list of running weight totals for each. UpdateBlockCountOnBoard counts the board's
 * blocks, raises the weight of the most common type and rebuilds the lists.
 * GetItemFromWeightedList then draws from the first conditional group that applies, or else from
 * the default group. Cleanup, also run on a win or a loss, clears the groups and lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OBTETEC
{
	/// <summary>
	/// This class contains all blocks that need to be spawned for a level.
	/// It initializes / configures the item drop list for a given level, figures out the most abundant color for that level and handles adjustments to weights for a given block.
	/// It also handles the injection of a block based on the weights of the items. 
	/// </summary>

	public class ItemDropManager
	{

		/// <summary>
		/// The board field is assigned nowhere; the cumulative-weight and block-type lists are assigned
		/// only by OnBlockGroupUpdated.
		/// </summary>
		private Board m_Board;

		/// <summary>
		/// The default drop group is the last UseForDrop group without conditions passed to
		/// Initialize, or the group given to OnBlockGroupUpdated.
		/// </summary>
		private BlockGroup m_BlockGroupForDrop;

		private List<BlockType> m_BlockTypesForCurrLevel;

		private List<int> m_CumulativeWeights;

		/// <summary>
		/// Holds one count per BlockType value from 0 to 149. Caged colour blocks are counted six
		/// values higher.
		/// </summary>
		private Dictionary<BlockType, int> m_BlockCountOnBoard;

		/// <summary>
		/// Forced block types, read first in, first out. The list is created on the first
		/// AddBlockToSpawn call.
		/// </summary>
		private List<BlockType> m_BlockToSpawn;


		/// <summary>
		/// These are the relative odds for GetRandomMouseType. Initialize resets both to 50.
		/// </summary>
		private int m_MouseVerticalScore = 50;
		private int m_MouseHorizontalScore = 50;
		public bool m_Debug = false;

		/// <summary>
		/// Registers itself as the shared instance and hooks group-weight and game-over events, in place
		/// of the previous instance's game-over handlers; the finalizer removes the same handlers.
		/// </summary>
		public ItemDropManager()
		{
			if (Instance != null)
			{
				GameLoop.OnWin -= Instance.OnGameOver;
				GameLoop.OnLose -= Instance.OnGameOver;
			}
			Instance = this;
			GameDirector.Instance.OnBlockGroupWeightsChanged += OnBlockGroupUpdated;
			GameLoop.OnWin += OnGameOver;
			GameLoop.OnLose += OnGameOver;
		}

		/// <summary>
		/// Runs only when the garbage collector finalizes this object, not at a set point in play.
		/// </summary>
		~ItemDropManager()
		{
			GameDirector.Instance.OnBlockGroupWeightsChanged -= OnBlockGroupUpdated;
			GameLoop.OnWin -= OnGameOver;
			GameLoop.OnLose -= OnGameOver;
		}

		/// <summary>
		/// Holds the most recently constructed manager.
		/// </summary>
		public static ItemDropManager Instance;

		/// <summary>
		/// Holds one checker per conditional group, in the order Initialize received them. Each
		/// checker's index matches its list in ConditionalDropGroupWeightList.
		/// </summary>
		private List<BlockGroupConditionCheck> BlockGroupConditions = new List<BlockGroupConditionCheck>();

		/// <summary>
		/// Maps a column to its first row index that is not Ghost. A column made only of Ghost
		/// spaces has no entry.
		/// </summary>
		private Dictionary<int, int> m_TopRowInfo;


		private List<List<int>> ConditionalDropGroupWeightList = new List<List<int>>();

		private List<int> DefaultDropGroupWeightList = new List<int>();

		/// <summary>
		/// Resets all drop state and records the top playable row of each column. Groups not marked
		/// UseForDrop are ignored. It reads LevelManager.Instance.Board, so the board must exist
		/// before this is called.
		/// </summary>
		public void Initialize(List<BlockGroup> _BlockGroups, Dictionary<CollectGoal, int> _CollectGoals,
			Dictionary<ToyGoal, int> _ToyGoals)
		{
			Cleanup();
			InitializeTopRows(LevelManager.Instance.Board);
			m_MouseHorizontalScore = 50;
			m_MouseVerticalScore = 50;
			foreach (BlockGroup _BlockGroup in _BlockGroups)
			{
				if (_BlockGroup.UseForDrop && _BlockGroup.Conditions.Count > 0)
				{
					BlockGroupConditionCheck _BlockGroupCheck = new BlockGroupConditionCheck();
					_BlockGroupCheck.Initialize(_BlockGroup);
					BlockGroupConditions.Add(_BlockGroupCheck);
				}
				else if (_BlockGroup.UseForDrop)
				{
					m_BlockGroupForDrop = _BlockGroup;
				}
			}

			// Each element's real-time weight is set back to its base weight, and the running
			// totals are stored. For example, weights 3, 5 and 2 give 3, 8 and 10.
			foreach (BlockGroupConditionCheck _BlockGroupCondition in BlockGroupConditions)
			{
				int _TotalWeight = 0;
				List<int> _ConditionalDropGroupWeightList = new List<int>();
				foreach (BlockGroupElement _BlockGroupElement in _BlockGroupCondition.BlockGroupToUseForDrop.Elements)
				{
					_BlockGroupElement.RealTimeWeight = _BlockGroupElement.Weight;
					_TotalWeight += _BlockGroupElement.Weight;
					_ConditionalDropGroupWeightList.Add(_TotalWeight);
				}

				ConditionalDropGroupWeightList.Add(_ConditionalDropGroupWeightList);
			}

			GenerateWeightList();

			// Every key is filled in advance so that UpdateBlockCountOnBoard can increment by key
			// directly. Any type counted there must map below 150.
			m_BlockCountOnBoard = new Dictionary<BlockType, int>(150);
			for (int counter = 0; counter < 150; counter++)
			{
				m_BlockCountOnBoard.Add((BlockType) counter, 0);
			}
		}

		/// <summary>
		/// Rebuilds DefaultDropGroupWeightList as running totals of the default group's real-time
		/// weights. If no default group is set, it takes the current level's first UseForDrop
		/// group.
		/// </summary>
		private void GenerateWeightList(bool _FromRealTimeWeights = false)
		{
			if (m_BlockGroupForDrop == null)
			{
				Debug.LogError("m_BlockGroupForDrop " + m_BlockGroupForDrop);
				Debug.Log("current level group : " + LevelManager.Instance.CurrentLevel.BlockGroups);
				m_BlockGroupForDrop = LevelManager.Instance.CurrentLevel.BlockGroups.Find((T) => T.UseForDrop);

				Debug.LogError("m_BlockGroupForDrop " + m_BlockGroupForDrop);
			}

			int _TotalWeight = 0;

			DefaultDropGroupWeightList = new List<int>();

			// Resets every element's real-time weight to its base weight, unless the list is rebuilt
			// from the real-time weights that UpdateBlockCountOnBoard raised.
			foreach (BlockGroupElement _BlockGroupElement in m_BlockGroupForDrop.Elements)
			{
				if (!_FromRealTimeWeights)
					_BlockGroupElement.RealTimeWeight = _BlockGroupElement.Weight;
				_TotalWeight += _BlockGroupElement.RealTimeWeight;
				DefaultDropGroupWeightList.Add(_TotalWeight);
			}
		}

		/// <summary>
		/// Scans each column from row 0 and stores the first row that is not Ghost. The break keeps
		/// a single entry per column, so Add never meets a duplicate key.
		/// </summary>
		private void InitializeTopRows(Board _Board)
		{
			m_TopRowInfo = new Dictionary<int, int>();
			for (int i = 0; i < _Board.ColumnCount; i++)
			{
				for (int j = 0; j < _Board.RowCount; j++)
				{
					if (_Board.Grid[i, j].Type != BlockSpaceType.Ghost)
					{
						m_TopRowInfo.Add(i, j);
						break;

					}
				}
			}
		}

		/// <summary>
		/// This only acts on groups with ModifyWeights. It raises the first element of the given
		/// type to its base weight plus ChangeInRealTimeWeight and reports whether it found one.
		/// The raise starts from the base weight, so repeated calls do not stack: a base of 4 and a
		/// change of 6 always give 10.
		/// </summary>
		private bool UpdateRealTimeWeightForBlockGroup(BlockGroup _BlockGroup, BlockType _MostAbundantBlock)
		{
			if (_BlockGroup.ModifyWeights)
			{
				foreach (BlockGroupElement _BlockGroupElement in _BlockGroup.Elements)
				{
					if (_BlockGroupElement.Type == _MostAbundantBlock)
					{
						_BlockGroupElement.RealTimeWeight = _BlockGroupElement.Weight +
						                                    GameDirector.Instance.ChangeInRealTimeWeight;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the totals only for conditional groups flagged HasBeenUpdated, then clears each
		/// flag. _Index moves in step with BlockGroupConditions, so each list stays paired with its
		/// checker.
		/// </summary>
		private void UpdateWeightListForBlockGroups()
		{
			int _Index = 0;
			foreach (BlockGroupConditionCheck _BlockGroupCondition in BlockGroupConditions)
			{
				if (_BlockGroupCondition.HasBeenUpdated)
				{
					ConditionalDropGroupWeightList[_Index].Clear();
					int _TotalWeight = 0;
					foreach (BlockGroupElement _BlockGroupElement in _BlockGroupCondition.BlockGroupToUseForDrop.Elements)
					{
						_TotalWeight += _BlockGroupElement.RealTimeWeight;
						ConditionalDropGroupWeightList[_Index].Add(_TotalWeight);
					}

					_BlockGroupCondition.HasBeenUpdated = false;
				}

				_Index++;
			}

			// The default list is rebuilt from real-time weights so the raise just applied is
			// kept. In this class, a raise on another type lasts until GenerateWeightList runs
			// without this flag.
			GenerateWeightList(true);
		}

		/// <summary>
		/// Logs only when m_Debug is set.
		/// </summary>
		public void DebugShowBlockGroupElements(BlockGroup _Group, string strOptionalMessage = null)
		{
			if (strOptionalMessage != null && m_Debug)
			{
				Debug.Log(strOptionalMessage);
			}

			foreach (var _blockGroupElement in _Group.Elements)
			{
				if (m_Debug)
				{
					Debug.Log(string.Format("{0} {1}", _blockGroupElement.Type, _blockGroupElement.RealTimeWeight));
				}
			}
		}

		/// <summary>
		/// The forced spawn queue, the block counts and the top-row map are not cleared here.
		/// </summary>
		public void Cleanup()
		{
			m_BlockGroupForDrop = null;
			foreach (List<int> list in ConditionalDropGroupWeightList)
			{
				list.Clear();
			}

			ConditionalDropGroupWeightList.Clear();
			DefaultDropGroupWeightList.Clear();
			BlockGroupConditions.Clear();
		}

		public void AddBlockToSpawn(BlockType _BlockType)
		{
			if (m_BlockToSpawn == null)
			{
				m_BlockToSpawn = new List<BlockType>();
			}

			m_BlockToSpawn.Add(_BlockType);
		}

		/// <summary>
		/// Returns forced types in the order they were added, removing each one. Returns
		/// BlockType.Empty when none are queued.
		/// </summary>
		public BlockType GetNextBlockToSpawn()
		{
			if (m_BlockToSpawn != null && m_BlockToSpawn.Count > 0)
			{
				BlockType _BlockType = m_BlockToSpawn[0];
				m_BlockToSpawn.RemoveAt(0);

				return _BlockType;
			}

			return BlockType.Empty;
		}

		/// <summary>
		/// For each block whose final action is Collect or PopBubbleAndCollect, tells every
		/// condition checker that one block of that type was collected.
		/// </summary>
		public void OnSubmit(TriggerContext _Context)
		{
			if (_Context == null)
			{
				return;
			}

			foreach (TriggerChainLink _Link in _Context.chainLinks)
			{
				foreach (KeyValuePair<Block, EFinalAction> _FinalAction in _Link.finalActions)
				{
					EFinalAction _EFinalActionCache = _FinalAction.Value;
					if (_EFinalActionCache != EFinalAction.PopBubbleAndCollect && _EFinalActionCache != EFinalAction.Collect)
					{
						continue; // We don't care about non-collected blocks
					}

					foreach (BlockGroupConditionCheck _BlockGroupCondition in BlockGroupConditions)
					{
						_BlockGroupCondition.OnBlockCollectedByPlayer(_FinalAction.Key.BlockType, 1);
					}
				}
			}
		}

		/// <summary>
		/// Recounts the board, finds its most common type, raises that type's weight in the groups
		/// that qualify, and rebuilds the weight lists. The _Level argument is not read.
		/// </summary>
		public void UpdateBlockCountOnBoard(LevelData _Level)
		{
			List<Block> _AllBlocksOnBoard = LevelManager.Instance.Board.GetAllBlocks();

			for (int _Counter = 0; _Counter < 150; _Counter++)
			{
				m_BlockCountOnBoard[(BlockType) _Counter] = 0;
			}

			foreach (Block _Block in _AllBlocksOnBoard)
			{
				BlockType _BlockType = _Block.BlockType;
				// Caged blocks from Red to Wild are counted under the type six values higher, so
				// they are tallied apart from free blocks of the same colour.
				if (_BlockType >= BlockType.Red && _BlockType <= BlockType.Wild && _Block.IsCaged())
				{
					_BlockType = (BlockType) ((int) _BlockType + 6);
				}

				m_BlockCountOnBoard[_BlockType]++;
				// A block's secondary type is counted as well, so one block can add to two counts.
				BlockType _OtherType = _Block.GetBlockSecondaryType();
                if (_OtherType != BlockType.Empty)
                {
                    m_BlockCountOnBoard[_OtherType]++;
                }
			}

			// Only a strictly larger count replaces the current leader, so a tie keeps the type
			// met first. If every count is zero, Yellow is used.
			BlockType _MostAbundantBlock = BlockType.Yellow;
			int _MostAbundantBlockCount = 0;
			if (m_Debug)
			{
				Debug.Log(m_BlockCountOnBoard.Count);
			}
			foreach (var _BlockCount in m_BlockCountOnBoard)
			{
				if (_BlockCount.Value > _MostAbundantBlockCount)
				{
					_MostAbundantBlockCount = _BlockCount.Value;
					_MostAbundantBlock = _BlockCount.Key;
				}
			}

			if (m_Debug)
			{
				Debug.Log("Most abundant block: " + _MostAbundantBlock);
			}

			// The checkers get the new counts before their conditions are tested in the next loop.
			foreach (BlockGroupConditionCheck _BlockGroupCondition in BlockGroupConditions)
			{
				_BlockGroupCondition.OnBlockCountOnBoardUpdated(m_BlockCountOnBoard);
			}

			foreach (BlockGroupConditionCheck _BlockGroupCondition in BlockGroupConditions)
			{
				// A conditional group is raised only when its conditions hold. Its flag is set
				// only if an element of the most common type was found.
				if (_BlockGroupCondition.HasAllConditionsBeenMet(LevelManager.Instance.RemainingMoves) &&
				    UpdateRealTimeWeightForBlockGroup(_BlockGroupCondition.BlockGroupToUseForDrop, _MostAbundantBlock))
				{
					_BlockGroupCondition.HasBeenUpdated = true;
				}
			}

			// The default group is raised by the same rule, except that ModifyWeights is not
			// checked.
			if (m_BlockGroupForDrop != null)
			{
				foreach (var _BlockGroupElement in m_BlockGroupForDrop.Elements)
				{
					if (_BlockGroupElement.Type == _MostAbundantBlock)
					{
						_BlockGroupElement.RealTimeWeight =
							_BlockGroupElement.Weight + GameDirector.Instance.ChangeInRealTimeWeight;
						break;
					}
				}
			}
			else
			{
				Debug.LogWarning("Secret log 1");
			}

			UpdateWeightListForBlockGroups();
		}

		/// <summary>
		/// The constructor hooks this method to both the win and the lose events.
		/// </summary>
		public void OnGameOver()
		{
			Cleanup();
		}

		/// <summary>
		/// Picks the type for one cell. While the game is playing, the first conditional group
		/// whose conditions hold for the remaining moves is used. An OnlyTopRow group is skipped
		/// unless the cell is its column's top row. The checker is told which type it supplied, and
		/// _OptionalParam receives that element's BlockIntParameter. Otherwise the type is drawn
		/// from the default group and _OptionalParam stays 0.
		/// </summary>
		public BlockType GetItemFromWeightedList(int _Column, int _Row, out int _OptionalParam)
		{
			_OptionalParam = 0;
			if (GameLoop.State == GameState.Playing && BlockGroupConditions.Count >= 0)
			{
				int _BlockGroupCounter = 0;
				// _BlockGroupCounter must grow on every path, skipped or not, so that it keeps
				// indexing the list that matches this checker.
				foreach (BlockGroupConditionCheck _BlockGroupCondition in BlockGroupConditions)
				{
					if (_BlockGroupCondition.BlockGroupToUseForDrop.OnlyTopRow && !IsTopRow(_Column, _Row))
					{
						_BlockGroupCounter++;
						continue;
					}

					if (_BlockGroupCondition.HasAllConditionsBeenMet(LevelManager.Instance.RemainingMoves))
					{
						if (m_Debug)
						{
							Debug.Log("Getting block from pool #" + _BlockGroupCounter + "...");
							Debug.Log("   --because the following is true: " + _BlockGroupCondition);
						}

						List<int> _CumulativeWeights = ConditionalDropGroupWeightList[_BlockGroupCounter];
						// Random.Range with ints excludes the upper bound, so the draw is 1 to the
						// total. With 3, 8, 10: 1-3 gives index 0, 4-8 index 1, 9-10 index 2. An
						// empty pool would throw here.
						int _MaxWeight = _CumulativeWeights[_CumulativeWeights.Count - 1];
						int _Weight = UnityEngine.Random.Range(1, _MaxWeight + 1);

						int _Index = FindIndex(_CumulativeWeights, _Weight,
							0, _CumulativeWeights.Count - 1);

						BlockType _TypeFromConditionalDrop =
							_BlockGroupCondition.BlockGroupToUseForDrop.Elements[_Index].Type;
						_BlockGroupCondition.OnBlockGroupUsed(_TypeFromConditionalDrop);
						_OptionalParam =
							_BlockGroupCondition.BlockGroupToUseForDrop.Elements[_Index].BlockIntParameter;
						if (m_Debug)
						{
							Debug.Log("Got: " + _TypeFromConditionalDrop);
						}

						return _TypeFromConditionalDrop;
					}

					_BlockGroupCounter++;
				}
			}

			if (m_Debug)
			{
				Debug.Log("Getting block from default pool...");
			}

			// If the default list is empty, it is rebuilt from the current level before the draw.
			List<int> _DefaultBlockGroupCumulativeWeights = DefaultDropGroupWeightList;
			if (_DefaultBlockGroupCumulativeWeights.Count == 0)
			{
				Debug.LogError("Should not be a blocking error anymore, call Sam");
				Debug.Break();
				GenerateWeightList();
				_DefaultBlockGroupCumulativeWeights = DefaultDropGroupWeightList;
			}

			// Turns the running totals back into per-element weights for the debug log only. For
			// example, 3, 8 and 10 become 3, 5 and 2.
			string[] _Weights = new string[_DefaultBlockGroupCumulativeWeights.Count];
			int _WeightCache = 0;
			for (int counter = 0; counter < _DefaultBlockGroupCumulativeWeights.Count; counter++)
			{
				_Weights[counter] =
					(_DefaultBlockGroupCumulativeWeights[counter] - _WeightCache).ToString();
				_WeightCache = _DefaultBlockGroupCumulativeWeights[counter];
			}

			if (m_Debug)
			{
				Debug.Log("   --blocks are: " + string.Join(", ",
					                              m_BlockGroupForDrop.Elements.Select(o => o.Type.ToString())
						                              .ToArray()));
				Debug.Log("   --weights are: " + string.Join(", ", _Weights));
			}

			// This draw works the same way as the conditional one. The index points into
			// m_BlockGroupForDrop.Elements, which the list was built from in order.
			int _MaxNormalWeight = _DefaultBlockGroupCumulativeWeights[_DefaultBlockGroupCumulativeWeights.Count - 1];
			int _NormalWeight = UnityEngine.Random.Range(1, _MaxNormalWeight + 1);

			int _NormalIndex = FindIndex(_DefaultBlockGroupCumulativeWeights, _NormalWeight, 0,
				_DefaultBlockGroupCumulativeWeights.Count - 1);
			if (m_Debug)
			{
				Debug.Log("Got: " + m_BlockGroupForDrop.Elements[_NormalIndex].Type);
			}

			return m_BlockGroupForDrop.Elements[_NormalIndex].Type;
		}

		/// <summary>
		/// The draw runs from 0 to the sum of both scores, inclusive. Each pick adds 25 to the
		/// other type's score, so a repeat becomes less likely. From 50 and 50, values 0 to 49 (50
		/// of 101) give MouseVertical. After that the scores are 50 and 75, and 50 of 126 values
		/// give it.
		/// </summary>
		public BlockType GetRandomMouseType()
		{
			int _Rand = UnityEngine.Random.Range(0, m_MouseVerticalScore + m_MouseHorizontalScore + 1);
			if (_Rand < m_MouseVerticalScore)
			{
				m_MouseHorizontalScore += 25;
				return BlockType.MouseVertical;
			}
			else
			{
				m_MouseVerticalScore += 25;
				return BlockType.Mouse;
			}
		}

		/// <summary>
		/// Subscribed in the constructor to the GameDirector weight-change event. It makes the
		/// given group the default and records its types and base-weight totals. GenerateWeightList
		/// then resets that group's real-time weights to their base weights.
		/// </summary>
		private void OnBlockGroupUpdated(BlockGroup _BlockGroup)
		{
			Debug.Log("Group block update : "+_BlockGroup);
			m_BlockGroupForDrop = _BlockGroup;
			m_BlockTypesForCurrLevel = new List<BlockType>();
			m_CumulativeWeights = new List<int>();
			List<BlockGroupElement> _BlockGroupElements = m_BlockGroupForDrop.Elements;
			int _TotalWeight = 0;

			foreach (var _BlockGroupElement in _BlockGroupElements)
			{
				m_BlockTypesForCurrLevel.Add(_BlockGroupElement.Type);
				_TotalWeight += _BlockGroupElement.Weight;
				m_CumulativeWeights.Add(_TotalWeight);
			}

			GenerateWeightList();
		}

		/// <summary>
		/// Binary search over start to end, inclusive, for the first running total at or above
		/// _Weight. With totals 3, 8 and 10 and a draw of 5, the middle total 8 narrows the range
		/// to 0 to 1. The next middle total 3 moves it to 1 to 1, so the result is 1.
		/// </summary>
		private int FindIndex(List<int> _Weights, int _Weight, int _StartIndex, int _EndIndex)
		{
			if (_StartIndex == _EndIndex)
			{
				return _StartIndex;
			}

			// On an exact match, IndexOf returns the first position that holds that total.
			if (_Weight == _Weights[(_StartIndex + _EndIndex) / 2])
			{
				return _Weights.IndexOf(_Weight);
			}
			else if (_Weight < _Weights[(_StartIndex + _EndIndex) / 2])
			{
				return FindIndex(_Weights, _Weight, _StartIndex, (_StartIndex + _EndIndex) / 2);
			}
			else
			{
				return FindIndex(_Weights, _Weight, (_StartIndex + _EndIndex) / 2 + 1, _EndIndex);
			}
		}

		/// <summary>
		/// Returns the default group's types from Red to Wild, in element order, including repeats.
		/// </summary>
		public List<BlockType> GetDefaultBlockTypes()
		{
			List<BlockType> _BlockTypesToReturn = new List<BlockType>();

			foreach (BlockGroupElement _BlockGroupElement in m_BlockGroupForDrop.Elements)
			{
				if (_BlockGroupElement.Type >= BlockType.Red && _BlockGroupElement.Type <= BlockType.Wild)
				{
					_BlockTypesToReturn.Add(_BlockGroupElement.Type);
				}
			}

			return _BlockTypesToReturn;
		}

		/// <summary>
		/// A column without an entry has no top row.
		/// </summary>
		private bool IsTopRow(int _Column, int _Row)
		{
			return m_TopRowInfo.ContainsKey(_Column) && m_TopRowInfo[_Column] == _Row;
		}
	}
}
