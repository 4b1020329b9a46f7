/*
 * Offer menu for the welcome package. It fills the two price labels once the in-app store is
 * ready, shows the remaining time while open and starts a purchase from the buy button. After a
 * completed purchase it records it, raises OnBought, cancels the expiry notification and queues a
 * chest with the package rewards. The package manager calls EarlySetup before queuing this menu.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class WelcomePackageMenu : Menu
{
    [SerializeField] private Button BuyButton;
    [SerializeField] private Text m_FakePrice;
    [SerializeField] private Text m_Price;
    [SerializeField] private Text m_TimerText;

    /// <summary>
    /// Raised after the purchase is stored, so listeners such as the package manager can re-check
    /// whether to show the offer.
    /// </summary>
    public event Action OnBought;

    public void EarlySetup()
    {
        // Waits for the initialized event if the store integration has not woken yet. Otherwise it
        // asks the integration directly, and InitPrice either calls back now or holds the callback
        // until the controller exists.
        if (UnityInAppsIntegration.Instance == null)
        {
            UnityInAppsIntegration.OnInAppsInitialized += HandleInAppsInitializedEvent;
        }
        else
        {
            HandleInAppsInitializedEvent();
        }
    }

    private void HandleInAppsInitializedEvent(UnityEngine.Purchasing.IStoreController obj = null)
    {
        UnityInAppsIntegration.Instance.InitPrice(InitWelcomePackage);
        // Removes the subscription added by EarlySetup; it has no effect when the handler was
        // called directly.
        UnityInAppsIntegration.OnInAppsInitialized -= HandleInAppsInitializedEvent;
    }

    // Use this for initialization
    void Start()
    {
        BuyButton.onClick.AddListener(HandleClickBuy);
        EarlySetup();
        // RetrieveLocalizedPrice returns an empty string while the store is not ready, and the
        // EarlySetup callback fills the labels in later.
        InitPrices();
    }

    void InitWelcomePackage(UnityEngine.Purchasing.IStoreController controller)
    {
        m_FakePrice.text =
            controller.products.WithID(UnityInAppsIntegration.FakeWelcomePackageInAppID).metadata.localizedPriceString;
        m_Price.text =
            controller.products.WithID(UnityInAppsIntegration.WelcomePackageInAppID).metadata.localizedPriceString;
    }

    void InitPrices()
    {
        m_FakePrice.text = UnityInAppsIntegration.Instance.RetrieveLocalizedPrice(UnityInAppsIntegration.FakeWelcomePackageInAppID);
        m_Price.text = UnityInAppsIntegration.Instance.RetrieveLocalizedPrice(UnityInAppsIntegration.WelcomePackageInAppID);
    }

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();
        StartCoroutine(TimerCoroutine());
    }

    protected override void CloseWindowInternal()
    {
        base.CloseWindowInternal();
    }

    private void HandleClickBuy()
    {
        // The store integration closes this loading overlay on success, on failure, or when the
        // product can't be bought.
        MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<LoadingCat>();
        UnityInAppsIntegration.Instance.BuyProduct(UnityInAppsIntegration.WelcomePackageInAppID);
    }

    public void OnWelcomePackageBought()
    {
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<CatSelectorMenu>();
        GameData.SetWelcomePackageBought(true);
        OnBought?.Invoke();
        NotificationManager.CancelNotification(ENotificationID.WelcomePackageImminentExpiry);
        // Chest options are set before it is queued with skin 2, so it opens with them.
        MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<GenericChest>().OnlyShowChest = true;
        InitScript.Instance.ItemSourceContext = ItemSource.welcomePackageChest;
        MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<GenericChest>().ScaleCards = 0.8f;
        MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<GenericChest>().SetRewards(new[]
        {
            RewardStack.MakePowBoost(BoostType.Mouse, 3),
            RewardStack.MakePowBoost(BoostType.Dynamite, 3),
            RewardStack.MakePowBoost(BoostType.YarnBall, 3),
            RewardStack.MakePowBoost(BoostType.Scoop, 1),
            RewardStack.MakePowBoost(BoostType.Duster, 1),
            RewardStack.MakePremiumCat(PremiumCat.Welcome),
            RewardStack.MakeCoins(150),
            RewardStack.MakeInfiniteLives(60),
            RewardStack.MakePowBoost(BoostType.Laser, 1)
        });

        MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<GenericChest>(true).SetSkin(2);
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<WelcomePackageMenu>();
    }

    IEnumerator TimerCoroutine()
    {
        // Rebuilds the text every 30 seconds from the remaining time, as amount, units and an
        // exclamation mark, until the component is disabled.
        while (enabled)
        {
            int amount;
            string units;
            Utils.FormatDurationFancy(GameData.GetWelcomePackageRemainingTime(), out amount, out units);
            m_TimerText.text = $"{amount} {units}!";
            yield return new WaitForSeconds(30);
        }

    }
}
