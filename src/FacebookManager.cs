/*
 * Wraps the Facebook SDK. Login asks for read permissions behind a loading screen and passes the
 * access token to NetworkManager's login manager. LoadProfile then fetches the player's name and
 * picture and the friend list, and hands each friend to NetworkManager. Friends are kept by id in
 * a dictionary that outlives each load. Invitations go through RequestInvitableFriends, which logs
 * in first when needed, and SendInvitations. LoadPicture downloads an image into a sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until then and points at the last instance that woke.
	/// </summary>
	public static FacebookManager Instance;

	public int RewardFacebookConnection = 100;
	[SerializeField] private string m_InviteTitle = "Play with me";
	[SerializeField] private string m_InviteMessage = "Come and play with me!";

	private readonly Dictionary<string, FriendData> m_Friends = new Dictionary<string, FriendData>();
	private static readonly string[] s_Permissions = { "public_profile", "user_friends" };

	private void Awake()
	{
		Instance = this;
	}

	// Facebook log-in, then the PlayFab log-in with its token (PlayFabManager closes the loader on failure).
	public void Login()
	{
		MenuManager.Instance.StackMenu<LoadingCat>();
		FB.LogInWithReadPermissions(s_Permissions, result =>
		{
			// Success is judged by the SDK's logged-in state, not by the result object.
			if (FB.IsLoggedIn)
			{
				NetworkManager.Instance.LoginManager.LoginWithFB(result.AccessToken.TokenString, NetworkManager.TitleId);
				return;
			}
			Debug.Log("FB login failed: " + result.Error);
			MenuManager.Instance.CloseMenu<LoadingCat>();
			// A cancelled log-in just closes the loader; any other failure also shows the
			// no-connection popup flagged as a Facebook issue.
			if (!result.Cancelled)
			{
				MenuManager.Instance.StackMenu<NoConnectionPopup>().IsFacebookIssue(true);
			}
		});
	}

	// After the PlayFab log-in: the name, the picture and the friends to place on the map.
	public void LoadProfile()
	{
		// The loader closes at once; the two Graph requests then finish on their own, in either
		// order.
		MenuManager.Instance.CloseMenu<LoadingCat>();
		FB.API("/me?fields=id,name,picture", HttpMethod.GET, result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("FB profile error: " + result.Error);
				return;
			}
			JObject me = JObject.Parse(result.RawResult);
			NetworkManager.Instance.LoginManager.UpdateName((string)me["name"]);
			StartCoroutine(LoadPicture((string)me["picture"]["data"]["url"], sprite =>
			{
				InitScript.profilePic = sprite;
				NetworkManager.PlayerPictureLoaded();
			}));
		});
		FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("FB friends error: " + result.Error);
				return;
			}
			foreach (JToken f in JObject.Parse(result.RawResult)["data"])
			{
				// One FriendData a friend, so that a reload finds the avatar it already has.
				string id = (string)f["id"];
				if (!m_Friends.TryGetValue(id, out FriendData friend))
				{
					m_Friends[id] = friend = new FriendData { userID = id };
				}
				friend.name = (string)f["name"];
				// A friend entry without a level reads as null and becomes level 1.
				friend.level = (int?)f["level"] ?? 1;
				// The null-conditional path gives a null URL to a friend entry without a picture.
				friend.pictureURL = (string)f["picture"]?["data"]?["url"];
				NetworkManager.FriendOnMapLoaded(friend);
			}
		});
	}

	public void RequestInvitableFriends(FacebookDelegate<IGraphResult> callback)
	{
		Action request = () => FB.API("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, callback);
		if (FB.IsLoggedIn)
		{
			request();
		}
		else
		{
			// The request runs once the log-in attempt returns, whatever its result.
			FB.LogInWithReadPermissions(s_Permissions, r => request());
		}
	}

	public void SendInvitations(List<string> inviteTokens, FacebookDelegate<IAppRequestResult> callback)
	{
		FB.AppRequest(m_InviteMessage, inviteTokens, title: m_InviteTitle, callback: callback);
	}

	public static IEnumerator LoadPicture(string url, Action<Sprite> onLoaded)
	{
		using WWW www = new WWW(url);
		// The using declaration disposes the request when the coroutine ends, including the early
		// yield break.
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Can't load picture at: " + url);
			yield break;
		}
		Texture2D texture = www.texture;
		// The sprite covers the whole texture, with its pivot at the bottom-left corner and one
		// pixel per unit.
		onLoaded(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f));
	}
}
