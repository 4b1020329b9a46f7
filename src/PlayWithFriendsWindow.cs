/*
 * Window that asks the player to connect to Facebook, or to invite friends once connected. It
 * switches between the two states on enable and after a data sync. The first connection grants a
 * coin reward, and the window closes itself when friends were already invited.
 */
using UnityEngine;

public class PlayWithFriendsWindow : Menu
{
    public GameObject ConnectFacebook;
    public GameObject InviteFriends;
    [SerializeField]
    private RectTransform raysFacebookGift;
    [SerializeField]

    private RectTransform iconFacebookGift;
    protected override void OnEnable()
    {
        base.OnEnable();
        if (NetworkManager.dataManager != null)
        {
            // The sync handler is attached only when the data manager exists, and removed on
            // close.
            NetworkManager.dataManager.OnDataSynched += OnLoginCompleted;
        }

        if (GameData.HasEstablishedFirstFBConnection())
        {
            raysFacebookGift.gameObject.SetActive(false);
            iconFacebookGift.gameObject.SetActive(false);
            InviteFriends.SetActive(true);
            ConnectFacebook.SetActive(false);
        }
        else
        {
            raysFacebookGift.gameObject.SetActive(true);
            iconFacebookGift.gameObject.SetActive(true);
            InviteFriends.SetActive(false);
            ConnectFacebook.SetActive(true);
        }

        // If friends were already invited, the open window closes itself at once.
        if (GameData.HasInvitedFriendsToPlay() && MonoBehaviourSingleton<MenuManager>.Instance.IsOpen<PlayWithFriendsWindow>())
        {
            MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<PlayWithFriendsWindow>().OnCloseButtonOrOverlayClicked();
        }
    }

    void Start()
    {
        
    }

    protected override void CloseWindowInternal()
    {
        if (NetworkManager.dataManager != null)
        {
            NetworkManager.dataManager.OnDataSynched -= OnLoginCompleted;
        }

        base.CloseWindowInternal();
    }

    void OnLoginCompleted()
    {
        // The coin reward and the first-connection flag are granted only the first time.
        if (!GameData.HasEstablishedFirstFBConnection())
        {
            GameData.EstablishedFirstFBConnection(true, true);
            InitScript.Instance.AddCoins(ItemSource.facebookConnectionReward, FacebookManager.Instance.RewardFacebookConnection);
        }
        raysFacebookGift.gameObject.SetActive(false);
        iconFacebookGift.gameObject.SetActive(false);
        InviteFriends.SetActive(true);
        ConnectFacebook.SetActive(false);
        if (GameData.HasInvitedFriendsToPlay() && MonoBehaviourSingleton<MenuManager>.Instance.IsOpen<PlayWithFriendsWindow>())
        {
            MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<PlayWithFriendsWindow>().OnCloseButtonOrOverlayClicked();
        }
    }

    public void ShowInviteFriendsMenu()
    {
        // Does nothing when there is no invite manager.
        if (InviteFriendsManager.Instance)
        {
            InviteFriendsManager.Instance.ShowInviteWindow();
        }
    }
	
}
