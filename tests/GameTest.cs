using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class GameTest : IDisposable
{
	private readonly Dictionary<string, string> m_savedSettings = new Dictionary<string, string>();

	protected GameTest()
	{
		GameSettings.Set("ChristmasPackageStart", "12-31");
		GameSettings.Set("ChristmasPackageEnd", "01-01");
		Launch();
	}

	// Each launch starts the program afresh: the store that the game keeps in statics across scenes is gone, as in a new process.
	protected static void Launch()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
		{
			typeof(UnityInAppsIntegration).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}
		Engine.Start(typeof(GameInstaller).Assembly);
		Engine.Run(1f);
	}

	// Sets a setting for this test only.
	protected void Setting(string key, string value)
	{
		if (!m_savedSettings.ContainsKey(key))
		{
			m_savedSettings[key] = GameSettings.Get(key);
		}
		GameSettings.Set(key, value);
	}

	public virtual void Dispose()
	{
		foreach (KeyValuePair<string, string> saved in m_savedSettings)
		{
			GameSettings.Set(saved.Key, saved.Value);
		}
	}
}
