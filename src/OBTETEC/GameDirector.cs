using System;
using UnityEngine;

namespace OBTETEC
{
/// <summary>Made for each level before its ItemDropManager: resolves Group types and announces the drop group.</summary>
public class GameDirector
{
	public static GameDirector Instance { get; private set; }

	private readonly LevelData m_Level;

	public event Action<BlockGroup> OnBlockGroupWeightsChanged;

	/// <summary>The weight added to the element of the most abundant type on the board.</summary>
	public int ChangeInRealTimeWeight { get { return m_Level.WeightBonus; } }

	public GameDirector(LevelData _Level)
	{
		m_Level = _Level;
		Instance = this;
	}

	public void ChangeDropGroup(BlockGroup _Group)
	{
		if (OnBlockGroupWeightsChanged != null)
			OnBlockGroupWeightsChanged(_Group);
	}

	/// <summary>A weighted pick from the level's group with that Id; a Group type without one draws from the drop pool.</summary>
	public BlockGroupElement GetBlockTypeForSpawn(BlockType _Group)
	{
		BlockGroup group = m_Level.BlockGroups.Find(g => g.Id == _Group) ?? m_Level.BlockGroups.Find(g => g.UseForDrop);
		int total = 0;
		group.Elements.ForEach(e => total += e.Weight);
		int pick = UnityEngine.Random.Range(0, total);
		foreach (BlockGroupElement element in group.Elements)
		{
			pick -= element.Weight;
			if (pick < 0)
				return element;
		}
		return group.Elements[group.Elements.Count - 1];
	}
}
}
