/*
 * Loads the saved shop catalogue from persistentDataPath, picking the test or the live file by the
 * flag. It passes the parsed ShopContents to the success callback, or one of the two error codes
 * to the error callback. Parsing honours "$type" names only through a binder that accepts this
 * assembly's tile and condition types.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

// Reads the shop catalogue that ShopManager downloads from the shop server (a setting) to persistentDataPath.
public static class ShopHelper
{
	public const string m_downloadRoute = "shop.json";
	public const string m_testDownloadRoute = "shop_test.json";
	public const string m_localFileName = "shop.json";
	public const string m_localTestFileName = "shop_test.json";
	public const string m_Error_FileNotFound = "FileNotFound";
	public const string m_Error_Fail = "Fail";

	public static string m_serverUrl => GameSettings.Get("ShopServerUrl");

	static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, SerializationBinder = new CatalogueBinder() };

	public static void DeserializeConfigFile(Action<ShopContents> onSuccess, Action<string> onError, bool useTestVersion)
	{
		string path = Application.persistentDataPath + "/" + (useTestVersion ? m_localTestFileName : m_localFileName);
		if (!File.Exists(path))
		{
			onError(m_Error_FileNotFound);
			return;
		}
		ShopContents contents = null;
		try
		{
			contents = JsonConvert.DeserializeObject<ShopContents>(File.ReadAllText(path), s_Settings);
		}
		catch (JsonException e)
		{
			Debug.LogWarning(e.Message);
		}
		// A JSON parse error and a file without a tiles list both report Fail.
		if (contents == null || contents.tiles == null)
			onError(m_Error_Fail);
		else
			onSuccess(contents);
	}

	// "$type" names a tile or condition class of the game, nothing else.
	class CatalogueBinder : DefaultSerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The assembly name from "$type" is ignored, so the type name is looked up only in
			// this assembly.
			Type type = typeof(ShopHelper).Assembly.GetType(typeName);
			// && binds tighter than ||, so this rejects a name that is not found, and any type
			// that is neither a tile nor a condition.
			if (type == null || !typeof(ShopTileData).IsAssignableFrom(type) && !typeof(ShopCondition).IsAssignableFrom(type))
				throw new JsonSerializationException("Unknown catalogue type " + typeName);
			return type;
		}
	}
}
