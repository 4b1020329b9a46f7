/*
 * Tests the social features: Facebook login and its coin reward, the Play With Friends window,
 * friend invitations and their result popup, device and Facebook logins through NetworkManager,
 * friend avatars, and Facebook analytics events. The constructor logs out and clears logged events
 * so each test starts fresh, and Dispose puts back the friends file that some tests overwrite.
 * Login sends "Login" to the Social object and runs a second; Invite opens the invite window,
 * clicks the given rows and Invite, then Result waits and returns the result window.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
	const string Window = "Social/Menus/PlayWithFriendsWindow/";
	static readonly string s_Friends = Path.Combine(AppContext.BaseDirectory, "Resources", "Facebook", "InvitableFriends.json");
	/// <summary>
	/// Read per test instance so that Dispose can write back the original list.
	/// </summary>
	readonly string m_FriendsText = File.ReadAllText(s_Friends);

	public SocialTests()
	{
		FB.LogOut();
		FB.LoggedEvents.Clear();
	}

	public override void Dispose()
	{
		base.Dispose();
		// Restores the friends file after the engine shuts down, so the next test reads the
		// original list.
		File.WriteAllText(s_Friends, m_FriendsText);
	}

	static MenuManager Menus => MenuManager.Instance;
	static bool Active(string path) => Engine.Find(path).activeInHierarchy;

	static void Login()
	{
		Engine.Send("Social", "Login");
		Engine.Run(1f);
	}

	/// <summary>
	/// Rows are named such as Friend0 under Content; each click must land.
	/// </summary>
	static RequestResultsWindow Invite(params string[] rows)
	{
		InviteFriendsManager.Instance.ShowInviteWindow();
		Engine.Run(1f);
		foreach (string row in rows)
			Assert.True(Engine.Click("Social/Menus/InviteFriendsWindow/Content/" + row));
		Assert.True(Engine.Click("Social/Menus/InviteFriendsWindow/Invite"));
		return Result();
	}

	static RequestResultsWindow Result()
	{
		// A short run lets the result window open before it is fetched.
		Engine.Run(0.2f);
		Assert.True(Menus.IsOpen<RequestResultsWindow>());
		return Menus.GetMenu<RequestResultsWindow>();
	}

	[Fact]
	public void PopupsShowOneMessageMoodAndCloseOnce()
	{
		// With IsFacebookIssue(true) only the Facebook text is shown.
		Menus.StackMenu<NoConnectionPopup>().IsFacebookIssue(true);
		Assert.True(Active("Social/Menus/NoConnectionPopup/FacebookIssueText"));
		Assert.False(Active("Social/Menus/NoConnectionPopup/GeneralIssueText"));
		RequestResultsWindow result = Menus.StackMenu<RequestResultsWindow>();
		// Mood -1 turns the text red and hides the sun.
		result.SetUp("Oops", -1);
		Assert.Equal(("Oops", Color.red, false), (result.text.text, result.text.color, result.sun.activeSelf));
		result.CloseResultWindow();
		Assert.False(Menus.IsOpen<RequestResultsWindow>());
		ShareResult share = Menus.StackMenu<ShareResult>();
		int calls = 0;
		share.OnCloseHandler = ok => calls++;
		// The second call comes after closing and must not invoke the handler again.
		share.OnCloseButtonOrOverlayClicked();
		share.OnCloseButtonOrOverlayClicked();
		Assert.Equal(1, calls);
		Assert.False(Menus.IsOpen<ShareResult>());
	}

	[Fact]
	public void PlayWithFriendsConnectsOnceThenShowsInvitePanel()
	{
		Menus.StackMenu<PlayWithFriendsWindow>();
		Assert.True(Active(Window + "ConnectFacebook"));
		Assert.False(Active(Window + "InviteFriends"));
		// The first login grants 100 coins and swaps to the invite panel; the second login grants
		// nothing.
		Login();
		Assert.Equal(100, InitScript.Coins);
		Assert.True(Active(Window + "InviteFriends"));
		Assert.False(Active(Window + "ConnectFacebook"));
		Login();
		Assert.Equal(100, InitScript.Coins);
		Engine.Send(Window.TrimEnd('/'), "ShowInviteFriendsMenu");
		Engine.Run(1f);
		Assert.True(Menus.IsOpen<InviteFriendsWindow>());
		Assert.False(Menus.IsOpen<PlayWithFriendsWindow>());
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void PlayWithFriendsPanelFollowsSavedState(bool connected, bool invited)
	{
		// When friends were already invited the window does not stay open; the invite panel shows
		// only when connected and not yet invited.
		GameData.EstablishedFirstFBConnection(connected);
		GameData.InvitedFriendsToPlay(invited);
		Menus.StackMenu<PlayWithFriendsWindow>();
		Assert.Equal(!invited, Menus.IsOpen<PlayWithFriendsWindow>());
		Assert.Equal(connected && !invited, Active(Window + "InviteFriends"));
	}

	[Fact]
	public void InviteWindowFillsFromFriendsAndFirstSuccessRewardsOnce()
	{
		Login();
		int coins = InitScript.Coins;
		// Both rounds succeed, but the 50-coin reward is given only once.
		for (int i = 0; i < 2; i++)
		{
			RequestResultsWindow result = Invite("Friend0", "Friend2");
			Assert.Equal((ScriptLocalization.InvitationSuccess, true), (result.text.text, result.sun.activeSelf));
			Assert.Equal(coins + 50, InitScript.Coins);
			result.CloseResultWindow();
		}
		string[] rows = Enumerable.Range(0, 3).Select(i => "Social/Menus/InviteFriendsWindow/Content/Friend" + i).ToArray();
		Assert.Equal(new[] { "Alice Moreau", "Ben Carter", "Chloe Kim" }, rows.Select(r => Engine.Find(r + "/Name").GetComponent<Text>().text));
		// The third row shows the silhouette sprite in place of a named picture.
		Assert.Equal(new[] { "AVkT0a1invite", "AVkT0b2invite", "silhouette" },
			rows.Select(r => Engine.Find(r + "/Picture").GetComponent<Image>().sprite.name));
		Assert.True(GameData.HasInvitedFriendsToPlay());
	}

	[Theory]
	[InlineData(new string[0], "InvitationCancelled", 0)]
	[InlineData(new[] { "nobody" }, "InvitationError", -1)]
	public void FailedInvitationShowsItsMessageAndMood(string[] tokens, string term, int mood)
	{
		Login();
		InviteFriendsManager.Instance.SendInvitations(tokens.ToList());
		RequestResultsWindow result = Result();
		Assert.Equal((ScriptLocalization.Get(term), mood < 0 ? Color.red : Color.white, false), (result.text.text, result.text.color, result.sun.activeSelf));
		Assert.False(GameData.HasInvitedFriendsToPlay());
	}

	[Theory]
	[InlineData(true, 1)]
	[InlineData(false, 4)]
	public void EmptyFriendListOrAMissingPictureStillOpensTheWindow(bool empty, int rows)
	{
		// An empty data list leaves one child under Content; a missing picture file still yields
		// four rows, and the loading menu must not remain open.
		File.WriteAllText(s_Friends, empty ? "{\"data\":[]}" : m_FriendsText.Replace("AVkT0b2invite.png", "missing.png"));
		Login();
		InviteFriendsManager.Instance.ShowInviteWindow();
		Engine.Run(1f);
		Assert.True(Menus.IsOpen<InviteFriendsWindow>());
		Assert.False(Menus.IsOpen<LoadingCat>());
		Assert.Equal(rows, Engine.Find("Social/Menus/InviteFriendsWindow/Content").transform.childCount);
	}

	[Fact]
	public void SilentLoginThenFacebookLoginLinksDeviceAndName()
	{
		// The device login at startup already gives a user id; Facebook login switches to a
		// different id and stores the name, and a later device login keeps the Facebook id.
		string silentId = NetworkManager.UserID;
		Assert.NotNull(silentId);
		Assert.True(NetworkManager.Instance.SilentLogginDone);
		Login();
		string fbId = NetworkManager.UserID;
		Assert.NotEqual(silentId, fbId);
		Assert.True(NetworkManager.Instance.IsFBLoggedIn);
		Assert.Contains("Sam Rivera", PlayerPrefs.GetString("PlayFabStandIn.Accounts"));
		NetworkManager.Instance.LoginManager.SilentLogin(NetworkManager.TitleId);
		Engine.Run(0.1f);
		Assert.Equal(fbId, NetworkManager.UserID);
	}

	[Fact]
	public void EmptyTitleIdFailsBothLogInsAndShowsNoConnection()
	{
		// An empty title id makes both logins fail and shows the general issue text, not the
		// Facebook one.
		Setting("PlayFabTitleId", "");
		Launch();
		Assert.Null(NetworkManager.UserID);
		Assert.True(NetworkManager.Instance.SilentLogginDone);
		Login();
		Assert.False(NetworkManager.Instance.IsFBLoggedIn);
		Assert.False(Menus.IsOpen<LoadingCat>());
		Assert.True(Menus.IsOpen<NoConnectionPopup>());
		Assert.True(Active("Social/Menus/NoConnectionPopup/GeneralIssueText"));
		Assert.False(Active("Social/Menus/NoConnectionPopup/FacebookIssueText"));
	}

	[Fact]
	public void FriendsGetOneAvatarEachAndPlayerPictureShows()
	{
		Login();
		// Logging in twice must still give one avatar per friend; passing the player's own data
		// adds no avatar but sets the player picture.
		Login();
		NetworkManager.FriendOnMapLoaded(new FriendData { userID = NetworkManager.UserID, name = "me" });
		Transform avatars = Engine.Find("Social/AvatarManager").transform;
		Assert.Equal(new[] { "Dana Lee", "Eli Novak" },
			Enumerable.Range(0, avatars.childCount).Select(i => avatars.GetChild(i).Find("Name").GetComponent<Text>().text));
		Assert.Equal("10221", avatars.GetChild(0).Find("Picture").GetComponent<Image>().sprite.name);
		Assert.Equal("me", Engine.Find("Social/PlayerAvatar").GetComponent<Image>().sprite.name);
	}

	[Theory]
	[InlineData(false, 5)]
	[InlineData(true, 2)]
	public void AnalyticsEventsCarryParametersButNoPurchasesWhenJailbroken(bool jailbroken, int count)
	{
		// When jailbroken only the first two events are logged; checkout, cancellation and
		// purchase are dropped.
		Setting("DeviceJailBroken", jailbroken ? "true" : "false");
		FacebookAnalyticsEvents.LogCompletedTutorialEvent(3, true);
		FacebookAnalyticsEvents.LogAchievedLevelEvent(7);
		FacebookAnalyticsEvents.LogInitiatedCheckoutEvent("coins_1", "EUR", 1.99f);
		FacebookAnalyticsEvents.LogPurchaseCancelledEvent("coins_1", "EUR", 1.99f);
		FacebookAnalyticsEvents.LogPurchasedEvent("coins_1", "EUR", 1.99f);
		Assert.Equal(new[] { AppEventName.CompletedTutorial, AppEventName.AchievedLevel, AppEventName.InitiatedCheckout,
			"fb_mobile_purchaseCancelled", "fb_mobile_purchase" }.Take(count), FB.LoggedEvents.Select(e => e.name));
		// A true success flag is logged as 1.
		Assert.Equal(("tutorial_3", 1, 7), (FB.LoggedEvents[0].parameters["fb_content_id"], FB.LoggedEvents[0].parameters["fb_success"], FB.LoggedEvents[1].parameters["fb_level"]));
		if (!jailbroken)
			Assert.Equal((1.99f, "coins_1", "EUR"), (FB.LoggedEvents[4].valueToSum, FB.LoggedEvents[4].parameters["fb_content_id"], FB.LoggedEvents[4].parameters["fb_currency"]));
	}
}
