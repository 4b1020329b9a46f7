/// <summary>
/// The boosts: BoostShop counts blockSwap and later members as power-ups and indexes its arrays by
/// this order.
/// </summary>
public enum BoostType
{
	Paw,
	Scoop,
	Duster,
	Laser,
	Swap,
	blockSwap,
	Mouse,
	Dynamite,
	YarnBall
}
