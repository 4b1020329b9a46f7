using System;

// Holds while the welcome package runs and has not been bought.
public class WelcomePackageCondition : ShopCondition
{
	public override bool Check()
	{
		return GameData.GetWelcomePackageRemainingTime() > TimeSpan.Zero && !GameData.WasWelcomePackageBought();
	}
}
