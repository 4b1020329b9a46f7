/// <summary>
/// The sounds SFXManager.Play takes; there each one is only logged by name.
/// </summary>
public enum SFX
{
	dynamite,
	purringLoop,
	catLeanback1,
	catLeanback2,
	catLeanback3,
	lookAtMoves1,
	tapToDestroy,
	gameBoardSlideIn,
	tabOpen
}
