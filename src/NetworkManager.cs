/*
 * Starts the PlayFab silent log-in in Start and passes friend and picture load events on to static
 * listeners. Setting either log-in flag to true starts a DataManager sync coroutine. A Facebook
 * log-in also loads the profile. Awake replaces the static data manager and clears UserID, so
 * nothing from an earlier instance carries over.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	public static NetworkManager Instance;
	public static DataManager dataManager = new DataManager();
	public static event Action<FriendData> OnFriendOnMapLoaded;
	public static event Action OnPlayerPictureLoaded;
	public static event Action OnFBLogoutEvent;

	private bool m_SilentLoggedIn;
	private bool m_FBLoggedIn;

	public static string UserID { get; set; }
	public static string TitleId { get { return GameSettings.Get("PlayFabTitleId"); } }
	public ILoginManager LoginManager { get; private set; }
	public bool SilentLogginDone { get; set; }

	// A log-in is followed by a data sync, whose end is OnDataSynched.
	public bool IsSilentLoggedIn
	{
		get { return m_SilentLoggedIn; }
		set { m_SilentLoggedIn = value; if (value) StartCoroutine(dataManager.Sync()); }
	}

	public bool IsFBLoggedIn
	{
		get { return m_FBLoggedIn; }
		set
		{
			m_FBLoggedIn = value;
			if (value)
			{
				StartCoroutine(dataManager.Sync());
				FacebookManager.Instance.LoadProfile();
			}
		}
	}

	private void Awake()
	{
		Instance = this;
		UserID = null;
		dataManager = new DataManager();
		LoginManager = new PlayFabManager();
	}

	private void Start()
	{
		LoginManager.SilentLogin(TitleId);
	}

	public static void FriendOnMapLoaded(FriendData friend)
	{
		OnFriendOnMapLoaded?.Invoke(friend);
	}

	public static void PlayerPictureLoaded()
	{
		OnPlayerPictureLoaded?.Invoke();
	}

	// Connected when the check address (a setting) answers before the timeout.
	public static IEnumerator CheckInternetConnection(float timeoutSec, Action<bool> onResult)
	{
		WWW www = new WWW(GameSettings.Get("ConnectionCheckUrl"));
		// Real time is used, so the timeout still runs when Time.timeScale is zero.
		float end = Time.realtimeSinceStartup + timeoutSec;
		while (!www.isDone && Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
		// On timeout the request is not done, which gives false. A finished request that has an
		// error also gives false.
		onResult(www.isDone && string.IsNullOrEmpty(www.error));
	}
}
