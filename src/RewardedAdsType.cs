/// <summary>
/// Four kinds of rewarded ad, numbered 0 to 3 in declared order.
/// </summary>
public enum RewardedAdsType
{
	GetCoins,
	GetRandomBooster,
	GetMemoryModeCoins,
	RetryCTC
}
