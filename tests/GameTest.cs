using UnityEngine;

public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		Random.InitState(1);
		GameSettings.Set("ChristmasPackageStart", "12-31");
		GameSettings.Set("ChristmasPackageEnd", "01-01");
		Engine.Start(typeof(GameInstaller).Assembly);
		Engine.Run(1f);
	}
}
