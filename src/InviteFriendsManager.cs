/*
 * Fetches the player's invitable friends through FacebookManager, keeps them in a list and
 * downloads their profile pictures before opening the invite window. ShowInviteWindow shows a
 * loading menu, requests data only when the list is empty, then starts WaitToShowWindow, which
 * polls areEnoughPicturesLoaded each frame. The request callback parses the JSON and starts the
 * LoadAllPictures chain. The LoadedFriendsProfiile setter raises that flag once enough pictures
 * have loaded. OnDisable sets isLeaving and stops every coroutine, which ends both the picture
 * chain and the wait. SendInvitations sends the chosen tokens and shows a result window that
 * depends on the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

[System.Serializable]
public class InvitableFriendData
{
	public string inviteTokenID;
	public string name;
	public bool isPictureSilhouette;
	public string pictureURL;
	public Sprite sprite;
}

public class InviteFriendsManager : MonoBehaviour
{

	/// <summary>
	/// Every Awake overwrites this, so other code reaches the most recently awakened component.
	/// </summary>
	public static InviteFriendsManager Instance;

	[HideInInspector][SerializeField]
	public List<InvitableFriendData> invitableFriendsData = new List<InvitableFriendData>();
	
	/// <summary>
	/// Polled by WaitToShowWindow. It is set by the property setter, by an empty friend list, or
	/// when LoadAllPictures passes the end of the list.
	/// </summary>
	bool areEnoughPicturesLoaded = false;
	bool isLeaving = false;

	private int loadedFriendsProfile = 0;
	Sprite tmp_profilePicture = new Sprite();	
	[SerializeField]
	private int requiredPreloadedPicturesCount = 6;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnDisable() {
		StopLoadingAllPictures ();
	}

	public void RetrieveInvitableFriendsData()
	{
		float currentLoadTime = Time.time;
		FacebookManager.Instance.RequestInvitableFriends((IGraphResult result) => {
			// Clearing inside the callback makes a repeated request replace the list rather than
			// append to it.
			invitableFriendsData.Clear();

			if (string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.RawResult)) {	
				JSONObject FBResults = new JSONObject (result.RawResult);
				
				// Each entry must carry id, name, picture.data.is_silhouette and picture.data.url
				// fields.
				foreach (JSONObject friendObject in FBResults.GetField("data").list) {
					string inviteTokenID = friendObject.GetField("id").str;
					string name = friendObject.GetField("name").str;
					bool isPictureSilhouette = friendObject.GetField("picture").GetField("data").GetField("is_silhouette").b;
					string pictureURL = friendObject.GetField("picture").GetField("data").GetField("url").str.Replace("\\", string.Empty);
					InvitableFriendData newInvitableFriend = new InvitableFriendData {
						inviteTokenID = inviteTokenID,
						name = name,
						isPictureSilhouette = isPictureSilhouette,
						pictureURL = pictureURL
					};
					invitableFriendsData.Add(newInvitableFriend);
				}

				if(invitableFriendsData.Count == 0) {
					// With no friends there is nothing to download, so the waiting coroutine opens
					// the window straight away.
					areEnoughPicturesLoaded = true;
				}
				else {
					requiredPreloadedPicturesCount = System.Math.Min(requiredPreloadedPicturesCount, invitableFriendsData.Count);
					// The chain starts at index 0 and walks the whole list.
					StartCoroutine(LoadAllPictures(0));
				}
			}
			else {
				if(!string.IsNullOrEmpty(result.Error)) {
					Debug.Log("ERROR on:" + result.Error);
				} 
				else if(string.IsNullOrEmpty(result.RawResult)) {
					Debug.Log("ERROR on InvitableFriendsRequest Result");
				}
				// On failure areEnoughPicturesLoaded is not set, so the wait for it is stopped and
				// the loading screen is closed here directly.
				StopAllCoroutines();
				MenuManager.Instance.CloseMenu<LoadingCat> ();
			}
		});
	}

	/// <summary>
	/// Only a changed value is stored. With a threshold of 6, the sixth successful picture raises
	/// the flag and the window opens while later pictures keep loading.
	/// </summary>
	private int LoadedFriendsProfiile{
		get {
			return loadedFriendsProfile;
		}
		set {
			if(loadedFriendsProfile != value)  {
				if(value >= requiredPreloadedPicturesCount && !areEnoughPicturesLoaded) {
					areEnoughPicturesLoaded = true;
				}
				loadedFriendsProfile = value;
			}
		}
	}

	/// <summary>
	/// This loads one picture per step and then recurses with the next index. Entries that already
	/// have a sprite are skipped, failed downloads are only logged, and once every entry has been
	/// tried the window may open.
	/// </summary>
	IEnumerator LoadAllPictures(int treated) {
		if(isLeaving) {
			yield break;
		}

		// Entries that already have a sprite are passed over, so a restarted chain downloads only
		// what is still missing.
		if(treated < invitableFriendsData.Count && invitableFriendsData[treated].sprite == null) {
			yield return new WaitForEndOfFrame();
			WWW www = new WWW(invitableFriendsData[treated].pictureURL);
			yield return www;
			
			if(string.IsNullOrEmpty(www.error) && www.texture != null) {
				try {
					// The pivot is Vector2.zero, the bottom-left corner, at one pixel per unit.
					tmp_profilePicture = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height),  Vector2.zero, 1f);
				}
				catch {
				}
				invitableFriendsData[treated].sprite = new Sprite();
				invitableFriendsData[treated].sprite = tmp_profilePicture;

				// Only successes count toward the threshold. If too few downloads succeed, the
				// flag is raised only when the chain passes the last index.
				LoadedFriendsProfiile += 1;
			}
			else {
				Debug.Log("<color=#ffff00ff>Can't load picture at: </color>" + www.url);
			}
			www.Dispose();
			www = null;
		}
		
		// treated equals Count one step after the last entry. Each step waits on the next one, so
		// N friends give N+1 nested coroutines.
		if (treated >= invitableFriendsData.Count) {
			areEnoughPicturesLoaded = true;
			yield return null;
		} else {
			yield return StartCoroutine (LoadAllPictures (treated + 1));
		}
	}

	IEnumerator WaitToShowWindow() {
		while(!areEnoughPicturesLoaded) {
			yield return null;
		}
		// One extra frame passes after the flag is seen before the menus change.
		yield return null;

		MenuManager.Instance.CloseMenu<LoadingCat> ();
		if (invitableFriendsData.Count == 0) {
				// An empty list opens the window without calling Init.
				MenuManager.Instance.StackMenu<InviteFriendsWindow>();
		}
		else {
			MenuManager.Instance.StackMenu<InviteFriendsWindow>().Init();
		}
	}

	public void ShowInviteWindow() {
		MenuManager.Instance.CloseMenu<PlayWithFriendsWindow> ();
		MenuManager.Instance.StackMenu<LoadingCat>();

		// Cached friends and sprites are reused, so the wait ends as soon as the flag is already
		// set.
		if (invitableFriendsData.Count <= 0) {
			RetrieveInvitableFriendsData ();
		}
		StartCoroutine (WaitToShowWindow ());
	}

	void StopLoadingAllPictures() {
		isLeaving = true;
		// StopAllCoroutines also stops a pending WaitToShowWindow, so the loading menu stays
		// stacked.
		StopAllCoroutines();
	}

	public void SendInvitations(List<string> selectedFriendsToken) 
	{
		Debug.Log("about to INVITE: " + selectedFriendsToken.Count + " friends!");
		// The number of selected friends is passed as the event's value.
		FB.LogAppEvent("fb_mobile_invite",selectedFriendsToken.Count,null);
		FacebookManager.Instance.SendInvitations(selectedFriendsToken, (IAppRequestResult result) => {

			Debug.Log("INVITED: " + selectedFriendsToken.Count + " friends!");

			// The branches are checked in order: cancelled, then error, then a non-empty raw
			// result. The gift is granted only while the invited flag in GameData is still false.
			if(result.Cancelled) {
				Debug.Log("cancel on<color=magenta> INVITATION</color>: \n" + result.Error);
				MenuManager.Instance.StackMenu<RequestResultsWindow>().SetUp(I2.Loc.ScriptLocalization.InvitationCancelled, 0);
			}
			else if(!string.IsNullOrEmpty(result.Error)) {
				Debug.Log("error on<color=magenta> INVITATION</color>: \n" + result.Error.ToString());
				MenuManager.Instance.StackMenu<RequestResultsWindow>().SetUp(I2.Loc.ScriptLocalization.InvitationError, -1);
			}
			else if(!string.IsNullOrEmpty(result.RawResult)) {
				if(!GameData.HasInvitedFriendsToPlay()) {
					GameData.InvitedFriendsToPlay(true);
					InviteFriendsGift.Instance.OnRewardSuccess();
				}
				MenuManager.Instance.StackMenu<RequestResultsWindow>().SetUp(I2.Loc.ScriptLocalization.InvitationSuccess, 1);
			}
		});

		// The invite window closes at once, without waiting for the reply callback.
		MenuManager.Instance.CloseMenu<InviteFriendsWindow>();
	}
}
