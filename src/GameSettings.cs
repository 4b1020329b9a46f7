/*
 * Holds string settings loaded lazily from the Settings resource on first access. Get returns null
 * for unknown keys and replaces "{resources}" with the Resources folder under the application's
 * base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class GameSettings
{
	private static Dictionary<string, string> s_values;

	public static string Get(string key)
	{
		string value;
		Values.TryGetValue(key, out value);
		return value == null ? null : value.Replace("{resources}", Path.Combine(AppContext.BaseDirectory, "Resources"));
	}

	public static void Set(string key, string value)
	{
		// Changes only the copy in memory; the file is loaded first if needed, so its other keys
		// remain.
		Values[key] = value;
	}

	private static Dictionary<string, string> Values
	{
		get
		{
			if (s_values == null)
			{
				s_values = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Settings").text);
			}
			return s_values;
		}
	}
}
