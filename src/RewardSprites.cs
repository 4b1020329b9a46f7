/// <summary>
/// Indexes SpriteDatabase's sprite array: Coins is 0 and Lifes is 1.
/// </summary>
public enum RewardSprites
{
	Coins,
	Lifes
}
