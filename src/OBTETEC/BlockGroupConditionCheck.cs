/*
 * Keeps one conditional drop pool and the counts its conditions read, fed by callers. Initialize
 * must run before HasAllConditionsBeenMet or ToString, because both read the pool's Conditions. A
 * pool with no conditions always passes, since TrueForAll on an empty list is true.
 */
using System.Collections.Generic;

namespace OBTETEC
{
/// <summary>Tracks what a conditional drop pool's conditions depend on: blocks collected, board counts, moves left, its own drops.</summary>
public class BlockGroupConditionCheck
{
	private readonly Dictionary<BlockType, int> m_Collected = new Dictionary<BlockType, int>();
	private Dictionary<BlockType, int> m_OnBoard = new Dictionary<BlockType, int>();
	private int m_Drops;

	public BlockGroup BlockGroupToUseForDrop { get; private set; }
	public bool HasBeenUpdated { get; set; }

	public void Initialize(BlockGroup _Group)
	{
		BlockGroupToUseForDrop = _Group;
	}

	public void OnBlockCollectedByPlayer(BlockType _Type, int _Count)
	{
		// Counts add up. Collecting 3 Red and then 2 Red gives 5, which meets "Collected Red 5".
		m_Collected[_Type] = Count(m_Collected, _Type) + _Count;
	}

	public void OnBlockCountOnBoardUpdated(Dictionary<BlockType, int> _Counts)
	{
		// Board counts are replaced as a whole, not merged. A type missing from them counts as 0.
		m_OnBoard = _Counts;
	}

	public void OnBlockGroupUsed(BlockType _Type)
	{
		// Every drop from this pool counts, whatever its type.
		m_Drops++;
	}

	public bool HasAllConditionsBeenMet(int _RemainingMoves)
	{
		return BlockGroupToUseForDrop.Conditions.TrueForAll(c => IsMet(c, _RemainingMoves));
	}

	private bool IsMet(BlockGroup.Condition _Condition, int _RemainingMoves)
	{
		switch (_Condition.Kind)
		{
			case BlockGroup.ConditionKind.Collected: return Count(m_Collected, _Condition.Type) >= _Condition.Count;
			case BlockGroup.ConditionKind.OnBoardAtMost: return Count(m_OnBoard, _Condition.Type) <= _Condition.Count;
			case BlockGroup.ConditionKind.MovesAtMost: return _RemainingMoves <= _Condition.Count;
			// Any other kind, DropsBelow included, holds while fewer drops than Count have
			// happened. Count 3 allows 0, 1 and 2.
			default: return m_Drops < _Condition.Count;
		}
	}

	private static int Count(Dictionary<BlockType, int> _Counts, BlockType _Type)
	{
		int count;
		return _Counts.TryGetValue(_Type, out count) ? count : 0;
	}

	public override string ToString()
	{
		return string.Join(" and ", BlockGroupToUseForDrop.Conditions);
	}
}
}
