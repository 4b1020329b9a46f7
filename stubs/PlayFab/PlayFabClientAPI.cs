// Stand-in for the PlayFab SDK: logins, device links and display names against accounts kept in PlayerPrefs; answers on a later frame.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	public class PlayFabError
	{
		public string ErrorMessage;
	}

	public static class PlayFabClientAPI
	{
		const string c_PrefsKey = "PlayFabStandIn.Accounts";
		static string s_Title, s_PlayFabId;

		sealed class Failure : Exception
		{
			public Failure(string message) : base(message)
			{
			}
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) =>
			Send(() => Login(request.TitleId, "device", request.AndroidDeviceId, request.CreateAccount), resultCallback, errorCallback);

		public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) =>
			Send(() => Login(request.TitleId, "device", request.DeviceId, request.CreateAccount), resultCallback, errorCallback);

		/// <summary>
		/// The token string itself is the account key here, so a new token for the same Facebook
		/// user makes or finds a different account; PlayFab looks up the Facebook user the token
		/// belongs to.
		/// </summary>
		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) =>
			Send(() => Login(request.TitleId, "facebook", request.AccessToken, request.CreateAccount), resultCallback, errorCallback);

		public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback) =>
			Send(() => Link(request.AndroidDeviceId, request.ForceLink, new LinkAndroidDeviceIDResult()), resultCallback, errorCallback);

		public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<LinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback) =>
			Send(() => Link(request.DeviceId, request.ForceLink, new LinkIOSDeviceIDResult()), resultCallback, errorCallback);

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback) =>
			Send(() =>
			{
				Dictionary<string, string> accounts = Accounts(true);
				string name = request.DisplayName ?? "";
				if (name.Length < 3 || name.Length > 25)
					throw new Failure("DisplayName must be between 3 and 25 characters");
				accounts["name/" + s_PlayFabId] = name;
				Save(accounts);
				return new UpdateUserTitleDisplayNameResult { DisplayName = name };
			}, resultCallback, errorCallback);

		static LoginResult Login(string titleId, string kind, string key, bool? create)
		{
			string title = string.IsNullOrEmpty(titleId) ? PlayFabSettings.TitleId : titleId;
			if (string.IsNullOrEmpty(title))
				throw new Failure("TitleId must be set, in the request or in PlayFabSettings.TitleId");
			if (string.IsNullOrEmpty(key))
				throw new Failure("The " + kind + " identifier is missing");
			Dictionary<string, string> accounts = Accounts(false);
			key = title + "/" + kind + "/" + key;
			bool created = !accounts.TryGetValue(key, out string id);
			if (created)
			{
				if (create != true)
					throw new Failure("User not found");
				// The id is the first 16 hex digits of the key's SHA-256, so the same title, kind
				// and identifier give the same id on every machine; PlayFab assigns its own ids.
				accounts[key] = id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))).Substring(0, 16);
				Save(accounts);
			}
			s_Title = title;
			s_PlayFabId = id;
			return new LoginResult { PlayFabId = id, NewlyCreated = created };
		}

		static T Link<T>(string deviceId, bool? force, T result)
		{
			Dictionary<string, string> accounts = Accounts(true);
			if (string.IsNullOrEmpty(deviceId))
				throw new Failure("The device identifier is missing");
			string key = s_Title + "/device/" + deviceId;
			if (force != true && accounts.TryGetValue(key, out string other) && other != s_PlayFabId)
				throw new Failure("This device is already linked to another account");
			accounts[key] = s_PlayFabId;
			Save(accounts);
			return result;
		}

		static Dictionary<string, string> Accounts(bool loggedIn)
		{
			if (loggedIn && s_PlayFabId == null)
				throw new Failure("Must be logged in to call this method");
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString(c_PrefsKey, "{}"));
		}

		static void Save(Dictionary<string, string> accounts)
		{
			PlayerPrefs.SetString(c_PrefsKey, JsonConvert.SerializeObject(accounts));
		}

		static void Send<T>(Func<T> work, Action<T> resultCallback, Action<PlayFabError> errorCallback) =>
			DOTweenComponent.Later(() =>
			{
				T result;
				try
				{
					result = work();
				}
				catch (Failure e)
				{
					errorCallback?.Invoke(new PlayFabError { ErrorMessage = e.Message });
					return;
				}
				resultCallback?.Invoke(result);
			});
	}
}
