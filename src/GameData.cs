/*
 * Reads and writes the player's saved flags, dates and level progress in PlayerPrefs under fixed
 * keys. Booleans are stored as 1 or 0 and dates as tick counts in strings. Missing keys read as
 * false, as tick 0, or as the default given at each call. Only SetBool with saveNow calls
 * PlayerPrefs.Save here; every other setter leaves saving to a later Save.
 */
using System;
using UnityEngine;

public static class GameData
{
	public static bool AlreadyRated()
	{
		return GetBool("Rated");
	}

	public static void SetRated(bool rated)
	{
		SetBool("Rated", rated);
	}

	public static bool ChristmasPackageAvailable()
	{
		// Ordinal order of "MM-dd" strings follows calendar order within one year: with a start of
		// 12-01 and an end of 12-31, "12-24" is inside. The two settings must use the same
		// two-digit format.
		string today = DateTime.Now.ToString("MM-dd");
		return string.CompareOrdinal(today, GameSettings.Get("ChristmasPackageStart")) >= 0 && string.CompareOrdinal(today, GameSettings.Get("ChristmasPackageEnd")) <= 0;
	}

	public static bool WasChristmasPackageBought()
	{
		// The key carries the current year, so a purchase flag set one year is not found the next.
		return GetBool("ChristmasPackageBought" + DateTime.Now.Year);
	}

	public static void SetChristmasPackageBought(bool bought)
	{
		SetBool("ChristmasPackageBought" + DateTime.Now.Year, bought);
	}

	public static void EstablishedFirstFBConnection(bool established, bool saveNow = false)
	{
		SetBool("FirstFBConnection", established, saveNow);
	}

	public static bool HasEstablishedFirstFBConnection()
	{
		return GetBool("FirstFBConnection");
	}

	public static DateTime GetLastTimeInfiniteLivesAsPowerUpWasGiven()
	{
		return GetDate("InfiniteLivesPowerUpGiven");
	}

	public static void SetLastTimeInfiniteLivesAsPowerUpWasGiven(DateTime time)
	{
		SetDate("InfiniteLivesPowerUpGiven", time);
	}

	public static int GetLastUnlockedLevelUnclamped()
	{
		// Reads 1 when nothing is stored. This value can exceed the world's level count; the
		// clamped one below caps it at WorldData.LevelCount.
		return PlayerPrefs.GetInt("LastUnlockedLevel", 1);
	}

	public static int GetLastUnlockedLevelClamped()
	{
		return Mathf.Min(GetLastUnlockedLevelUnclamped(), InitScript.Instance.WorldData.LevelCount);
	}

	public static int GetStars(int level)
	{
		return PlayerPrefs.GetInt("Stars" + level, 0);
	}

	public static int GetOpenLevel()
	{
		return PlayerPrefs.GetInt("OpenLevel", 1);
	}

	public static string GetOpenLevelType()
	{
		return PlayerPrefs.GetString("OpenLevelType", "Levels");
	}

	public static void SetOpenLevel(int level, string type)
	{
		PlayerPrefs.SetInt("OpenLevel", level);
		PlayerPrefs.SetString("OpenLevelType", type);
	}

	public static int GetLastWatchedVideoCtcSeed()
	{
		return PlayerPrefs.GetInt("LastWatchedVideoCtcSeed", -1);
	}

	public static void SetLastWatchedVideoCtcSeed(int seed)
	{
		PlayerPrefs.SetInt("LastWatchedVideoCtcSeed", seed);
	}

	public static int GetSkin()
	{
		// -1 when unset, which Customization shows as the default look, like any out-of-range id.
		return PlayerPrefs.GetInt("Skin", -1);
	}

	public static SkinType GetSkinType()
	{
		return (SkinType)PlayerPrefs.GetInt("SkinType", (int)SkinType.Normal);
	}

	public static bool SetWelcomePackageStartedIfItHasnt()
	{
		// Only the first call stamps the start, so later calls keep the original time; the result
		// is true either way.
		if (!PlayerPrefs.HasKey("WelcomePackageStart"))
		{
			SetDate("WelcomePackageStart", DateTime.Now);
		}
		return true;
	}

	public static TimeSpan GetWelcomePackageRemainingTime()
	{
		if (!PlayerPrefs.HasKey("WelcomePackageStart"))
		{
			return TimeSpan.Zero;
		}
		// The end is the start plus the WelcomePackageHours setting, and the result is floored at
		// zero: with "72" hours and 10 hours gone, 62 hours remain.
		TimeSpan remaining = GetDate("WelcomePackageStart").AddHours(double.Parse(GameSettings.Get("WelcomePackageHours"))) - DateTime.Now;
		return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
	}

	public static bool WasWelcomePackageBought()
	{
		return GetBool("WelcomePackageBought");
	}

	public static void SetWelcomePackageBought(bool bought)
	{
		SetBool("WelcomePackageBought", bought);
	}

	public static bool HasDoneDupesCharmsFTUE()
	{
		return GetBool("DupesCharmsFTUE");
	}

	public static void SetHasDoneDupesCharmsFTUE()
	{
		SetBool("DupesCharmsFTUE", true);
	}

	public static bool HasInvitedFriendsToPlay()
	{
		return GetBool("InvitedFriends");
	}

	public static void InvitedFriendsToPlay(bool invited)
	{
		SetBool("InvitedFriends", invited);
	}

	public static bool HasMadeUniquePurchase(string key)
	{
		return GetBool("UniquePurchase_" + key);
	}

	public static void PerformUniquePurchase(string key, bool saveNow = false)
	{
		SetBool("UniquePurchase_" + key, true, saveNow);
	}

	public static bool WasNewSeen(int id)
	{
		return GetBool("NewsSeen" + id);
	}

	public static void MarkNewAsSeen(int id)
	{
		SetBool("NewsSeen" + id, true);
	}

	public static void UnlockPremiumCat(string catName, bool saveNow)
	{
		SetBool("PremiumCat_" + catName, true, saveNow);
	}

	private static bool GetBool(string key)
	{
		// Only exactly 1 reads as true.
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	private static void SetBool(string key, bool value, bool saveNow = false)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		if (saveNow)
		{
			PlayerPrefs.Save();
		}
	}

	private static DateTime GetDate(string key)
	{
		// A missing key parses as "0", which is tick 0 (DateTime.MinValue).
		return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")));
	}

	private static void SetDate(string key, DateTime time)
	{
		// Ticks are 64-bit, beyond the int range that PlayerPrefs.SetInt takes, so they are stored
		// as text.
		PlayerPrefs.SetString(key, time.Ticks.ToString());
	}
}
