// Holds while the Christmas window is on and the package has not been bought.
public class ChristmasPackageCondition : ShopCondition
{
	public override bool Check()
	{
		return GameData.ChristmasPackageAvailable() && !GameData.WasChristmasPackageBought();
	}
}
