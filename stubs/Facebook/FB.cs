// Stand-in for the Facebook SDK: app events (recorded in FB.LoggedEvents), log-in, the Graph paths of s_Graph (data files) and app requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static readonly List<(string name, float? valueToSum, Dictionary<string, object> parameters)> LoggedEvents =
			new List<(string, float?, Dictionary<string, object>)>();
		static AccessToken s_Token;
		static int s_Requests;
		static readonly Dictionary<string, string> s_Graph = new Dictionary<string, string>
			{ ["/me"] = "Me", ["/me/friends"] = "Friends", ["/me/invitable_friends"] = "InvitableFriends" };

		public static bool IsLoggedIn => s_Token != null;

		/// <summary>
		/// Records the event in LoggedEvents and the log instead of sending it to Facebook.
		/// </summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			LoggedEvents.Add((logEvent, valueToSum, parameters));
			Debug.Log("FB event " + logEvent + (valueToSum.HasValue ? " " + valueToSum : "") +
				(parameters != null ? " " + JsonConvert.SerializeObject(parameters) : ""));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			var pars = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
			pars["fb_currency"] = currency;
			LogAppEvent("fb_mobile_purchase", logPurchase, pars);
		}

		/// <summary>
		/// Unlike the SDK, this always succeeds without a dialog; the token is derived from the
		/// device id, so it is the same on each log-in.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string device = SystemInfo.deviceUniqueIdentifier;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("fb:" + device));
			var token = new AccessToken { TokenString = "EAA" + Convert.ToHexString(hash).Substring(0, 40) };
			string raw = JsonConvert.SerializeObject(new { access_token = token.TokenString, granted_permissions = permissions ?? new string[0] });
			Reply(callback, new Result { AccessToken = token, RawResult = raw }, () => s_Token = token);
		}

		public static void LogOut() => s_Token = null;

		/// <summary>
		/// Answers only GET requests on the paths in s_Graph, reading Resources files instead of
		/// calling the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			string path = query.Split('?')[0].TrimEnd('/');
			var result = new Result();
			if (!IsLoggedIn)
				result.Error = "An active access token must be used to query information about the current user.";
			else if (method != HttpMethod.GET || !s_Graph.TryGetValue(path, out string file))
				result.Error = "Unsupported " + method + " request: " + path;
			else
				result.RawResult = Data(file)?.ToString(Formatting.None) ?? "{\"data\":[]}";
			Reply(callback, result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			string[] ids = to?.ToArray() ?? new string[0];
			var known = (Data("InvitableFriends")?["data"] as JArray ?? new JArray()).Select(f => (string)f["id"]).ToList();
			string unknown = ids.FirstOrDefault(id => !known.Contains(id));
			var result = new Result();
			if (!IsLoggedIn)
				result.Error = "Not logged in";
			else if (ids.Length == 0)
				result.Cancelled = true;
			else if (unknown != null)
				result.Error = "Unknown recipient: " + unknown;
			else
				result.RawResult = JsonConvert.SerializeObject(new { request = (++s_Requests).ToString(), to = ids });
			Reply(callback, result);
		}

		static JObject Data(string name)
		{
			TextAsset file = Resources.Load<TextAsset>("Facebook/" + name);
			string root = Resources.Root.Replace('\\', '/');
			return file != null ? JObject.Parse(file.text.Replace("{resources}", root)) : null;
		}

		/// <summary>
		/// Replies arrive on the next frame, and the effect runs before the callback.
		/// </summary>
		static void Reply<T>(FacebookDelegate<T> callback, T result, Action effect = null) where T : IResult =>
			DOTweenComponent.Later(() =>
			{
				effect?.Invoke();
				callback?.Invoke(result);
			});
	}
}
