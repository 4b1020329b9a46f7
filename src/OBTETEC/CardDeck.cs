namespace OBTETEC
{
/// <summary>Covers a 2×2 area from its top-left cell, so it stays put.</summary>
public class CardDeck : Block
{
	public override bool IsMoveable() { return false; }
}
}
