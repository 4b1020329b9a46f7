/*
 * An alarm block. Setup keeps its parameter as Countdown and appends it to the object name.
 */
namespace OBTETEC
{
public class Alarm : Block
{
	public int Countdown { get; private set; }

	public override void Setup(Board _Board, BlockSpace _Space, BlockType _Type, bool _SpawnFade, BlockEffect _Effect, int _Param = 1)
	{
		base.Setup(_Board, _Space, _Type, _SpawnFade, _Effect, _Param);
		Countdown = _Param;
		name += " " + _Param;
	}
}
}
