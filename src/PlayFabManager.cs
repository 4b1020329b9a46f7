/*
 * Logs the player into PlayFab, either silently by device ID or with a Facebook access token, and
 * records the outcome in NetworkManager. A silent login sets IsSilentLoggedIn and sets
 * SilentLogginDone once the data manager reports a sync; a failed one sets SilentLogginDone with
 * no login. A Facebook login sets IsFBLoggedIn and force-links this device when a silent login
 * came first. Each successful login overwrites PlayFabId and NetworkManager.UserID, which IsYou
 * compares against.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class PlayFabManager : ILoginManager {
	#region ILoginManager implementation
	public string PlayFabId;

	public PlayFabManager () {}

	public void SilentLogin(string titleId)
	{
		Debug.Log ("Silent login");
		// Only the Android device-ID request is sent from here.
		SilentLoginAndroid (titleId);
	}

	private void SilentLoginAndroid(string titleId)
	{
		// CreateAccount makes an unknown device register a new account, which NewlyCreated then
		// reports.
		var request = new LoginWithAndroidDeviceIDRequest {
			TitleId = titleId,
			CreateAccount = true,
			AndroidDevice = SystemInfo.deviceModel,
			AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
			OS = SystemInfo.operatingSystem
		};

		Debug.Log ("Silent login android");
		PlayFabClientAPI.LoginWithAndroidDeviceID (request, OnSilentLoginSuccess, OnSilentLoginError);
	}

	private void SilentLoginIOS(string titleId)
	{
		var request = new LoginWithIOSDeviceIDRequest {
			TitleId = titleId,
			CreateAccount = true,
			DeviceModel = SystemInfo.deviceModel,
			DeviceId = SystemInfo.deviceUniqueIdentifier,
			OS = SystemInfo.operatingSystem,
		};

		PlayFabClientAPI.LoginWithIOSDeviceID(request, OnSilentLoginSuccess, OnSilentLoginError);
	}

	private void OnSilentLoginSuccess(LoginResult _Result)
	{
		PlayFabId = _Result.PlayFabId;
		Debug.Log ("Got PlayFabID: " + PlayFabId);
		NetworkManager.UserID = PlayFabId;

		if (_Result.NewlyCreated) {
			Debug.Log ("(new silent account)");
		} else {
			Debug.Log ("(existing device account)");
		}

		Debug.Log ("need data synch");
		// The handler removes itself after the first sync, so only one sync sets the done flag.
		NetworkManager.dataManager.OnDataSynched += OnDataSynched;

		NetworkManager.Instance.IsSilentLoggedIn = true;
	}

	private void OnDataSynched()
	{
		NetworkManager.Instance.SilentLogginDone = true;
		NetworkManager.dataManager.OnDataSynched -= OnDataSynched;
	}

	private void OnSilentLoginError (PlayFabError _Error)
	{
		// The done flag is also set on failure, so waiting code can go on while IsSilentLoggedIn
		// stays false.
		NetworkManager.Instance.SilentLogginDone = true;
		Debug.Log ("Silent login error : " + _Error.ErrorMessage);
	}

	public void LoginWithFB (string accessToken, string titleId)
	{
		var request = new LoginWithFacebookRequest { 
			TitleId = titleId, 
			CreateAccount = true,
			AccessToken = accessToken
		};

		PlayFabClientAPI.LoginWithFacebook (request, OnFBLoginSuccess, OnFBLoginError);
	}

	private void OnFBLoginSuccess(LoginResult _Result)
	{
		PlayFabId = _Result.PlayFabId;
		NetworkManager.UserID = PlayFabId;

		//Link silent account with fb account
		if (NetworkManager.Instance.IsSilentLoggedIn) {
			// ForceLink moves this device ID onto the Facebook account even if another account
			// holds it.
			LinkAndroidDevice ();
		}

		NetworkManager.Instance.IsFBLoggedIn = true;

		// The value passed tells whether the Facebook account already existed.
		GameData.EstablishedFirstFBConnection (!_Result.NewlyCreated);
	}

	private void LinkAndroidDevice ()
	{
		var request = new LinkAndroidDeviceIDRequest {
			AndroidDevice = SystemInfo.deviceModel,
			AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
			OS = SystemInfo.operatingSystem,
			ForceLink = true
		};

		PlayFabClientAPI.LinkAndroidDeviceID(request, OnLinkAndroidSuccess, OnLinkDeviceError);
	}

	private void OnLinkAndroidSuccess (LinkAndroidDeviceIDResult _Result)
	{
		Debug.Log ("Link device Success");
	}

	private void LinkIOSDevice ()
	{
		var request = new LinkIOSDeviceIDRequest {
			DeviceModel = SystemInfo.deviceModel,
			DeviceId = SystemInfo.deviceUniqueIdentifier,
			OS = SystemInfo.operatingSystem,
			ForceLink = true
		};

		PlayFabClientAPI.LinkIOSDeviceID(request, OnLinkIOSSuccess, OnLinkDeviceError);
	}

	private void OnLinkIOSSuccess (LinkIOSDeviceIDResult _Result)
	{
		Debug.Log ("Link device Success");
	}

	private void OnLinkDeviceError (PlayFabError _Error)
	{
		Debug.Log ("Link device error : " + _Error.ErrorMessage);
	}

	private void OnFBLoginError (PlayFabError _Error)
	{
		Debug.Log ("FB login error : " + _Error.ErrorMessage);
		MenuManager.Instance.CloseMenu<LoadingCat>();
		// The loading menu is closed first so that the popup is not left under it.
		MenuManager.Instance.StackMenu<NoConnectionPopup>().IsFacebookIssue(false);
	}

	public void UpdateName (string userName)
	{
		var request = new UpdateUserTitleDisplayNameRequest {
			DisplayName = userName
		};

		// No success callback is given, so only failures are reported, as log lines.
		PlayFabClientAPI.UpdateUserTitleDisplayName (request, 
			null, 
			(error)=>{
			Debug.Log(error.ErrorMessage);
		}
		);
	}

	public bool IsYou(string playFabId)
	{
		// Before any login PlayFabId is null, so only a null argument matches.
		if (playFabId == PlayFabId) {
			return true;
		} else {
			return false;
		}
	}

	#endregion
}
