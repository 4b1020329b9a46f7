/// <summary>
/// Effect names; FXDatabase picks the template whose object name equals the member name.
/// </summary>
public enum FX
{
	superKittyShockwave,
	superKittyDestroy,
	swapDestroy,
	pawMove,
	pawTeleport,
	pawPredestroy,
	charm_mini_slash,
	pawDestroy,
	CollectStarChestStar
}
