// Stand-in for I2 Localization: the terms, read from Resources/I2Languages.json (term -> English text).
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> s_Terms;

		public static string XMins => Get("XMins");
		public static string XCoins => Get("XCoins");
		public static string XToGo => Get("XToGo");
		public static string LevelX => Get("LevelX");
		public static string ChallengeX => Get("ChallengeX");
		public static string BeatLevelsInARow => Get("BeatLevelsInARow");
		public static string Refill => Get("Refill");
		public static string InvitationCancelled => Get("InvitationCancelled");
		public static string InvitationError => Get("InvitationError");
		public static string InvitationSuccess => Get("InvitationSuccess");
		public static string PurchaseFail => Get("PurchaseFail");

		public static string Get(string term)
		{
			if (s_Terms == null)
			{
				// Only English text is loaded here, whatever the current language; I2 Localization
				// returns the translation for the selected language.
				TextAsset data = Resources.Load<TextAsset>("I2Languages");
				s_Terms = data != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(data.text) : new Dictionary<string, string>();
			}
			return term != null && s_Terms.TryGetValue(term, out string text) ? text : null;
		}
	}
}
