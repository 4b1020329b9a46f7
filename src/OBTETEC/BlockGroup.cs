using System.Collections.Generic;

namespace OBTETEC
{
/// <summary>
/// A weighted pool of block types from the level file. "Id" names the Group type (Group1..) that level squares resolve
/// through it; UseForDrop pools feed falling pieces, the conditional ones only while all their Conditions hold.
/// </summary>
public class BlockGroup
{
	public enum ConditionKind { Collected, OnBoardAtMost, MovesAtMost, DropsBelow }

	public class Condition
	{
		public ConditionKind Kind;
		public BlockType Type;
		public int Count;

		public override string ToString() { return Kind + " " + Type + " " + Count; }
	}

	public BlockType Id;
	public bool UseForDrop;
	public bool ModifyWeights;
	public bool OnlyTopRow;
	public List<Condition> Conditions = new List<Condition>();
	public List<BlockGroupElement> Elements = new List<BlockGroupElement>();

	public override string ToString()
	{
		return (UseForDrop ? "drop pool" : Id.ToString()) + " [" + string.Join(", ", Elements.ConvertAll(e => e.Type + ":" + e.Weight)) + "]";
	}
}
}
