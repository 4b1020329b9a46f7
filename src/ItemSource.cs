/// <summary>
/// Tags the source of granted items, such as invite-friends coin rewards.
/// </summary>
public enum ItemSource
{
	none,
	mapChest,
	coinShop,
	facebookConnectionReward,
	welcomePackageChest,
	inviteFriendsReward,
	challengeReward,
	christmasPackageChest
}
