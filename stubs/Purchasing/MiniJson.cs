// Stand-in for Unity IAP: MiniJson, decoding to dictionaries, lists and values and encoding through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
	public static class MiniJson
	{
		public static object JsonDecode(string json)
		{
			try
			{
				using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
				return Plain(JToken.ReadFrom(reader));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string JsonEncode(object json) => JsonConvert.SerializeObject(json);

		static object Plain(JToken t) => t switch
		{
			JObject o => o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value)),
			JArray a => a.Select(Plain).ToList(),
			_ => ((JValue)t).Value
		};
	}
}
