namespace OBTETEC
{
/// <summary>Bowls and cannisters: Setup gets the base type and the tier, 1 and up.</summary>
public abstract class TieredBlock : Block
{
	public int Tier { get; private set; }

	public override void Setup(Board _Board, BlockSpace _Space, BlockType _Type, bool _SpawnFade, BlockEffect _Effect, int _Param = 1)
	{
		base.Setup(_Board, _Space, _Type, _SpawnFade, _Effect, _Param);
		Tier = _Param;
		name += " x" + _Param;
	}
}
}
