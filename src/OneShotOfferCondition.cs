// Holds until the unique purchase recorded under its key has been made.
public class OneShotOfferCondition : ShopCondition
{
	public string UniquePurchaseKey;

	public override bool Check()
	{
		return !GameData.HasMadeUniquePurchase(UniquePurchaseKey);
	}
}
