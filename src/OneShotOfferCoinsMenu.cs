/*
 * Offer menu for a single coin pack. It shows the offer's price next to the price of a second
 * product and starts the purchase through the in-app integration. Prices are filled either when
 * the store finishes initializing or from the integration at Start.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;


public class OneShotOfferCoinsMenu : Menu
{

    [SerializeField]
    Button BuyButton;
    [SerializeField]
    Text m_FakePrice;
    [SerializeField]
    Text m_Price;

    public void EarlySetup()
    {
        // With no integration instance yet, price setup waits for the initialization event.
        // Otherwise it runs at once.
        if (UnityInAppsIntegration.Instance == null)
        {
            UnityInAppsIntegration.OnInAppsInitialized += HandleInAppsInitializedEvent;
        }
        else
        {
            HandleInAppsInitializedEvent();
        }
    }

    void Start()
    {
        BuyButton.onClick.AddListener(HandleClickBuy);
        InitPrices();

    }

    void HandleInAppsInitializedEvent(IStoreController obj = null)
    {
        UnityInAppsIntegration.Instance.InitPrice(InitPackage);
        // The handler removes itself, so the price request runs once for each subscription.
        UnityInAppsIntegration.OnInAppsInitialized -= HandleInAppsInitializedEvent;
    }

    void InitPackage(IStoreController controller)
    {
        // Reads both products' localized price strings from the store controller that the
        // integration hands to this callback.
        m_FakePrice.text = controller.products.WithID(OneShotOfferManager.c_CoinsOffer1FakePackID).metadata.localizedPriceString;
        m_Price.text = controller.products.WithID(OneShotOfferManager.c_CoinsOffer1PackID).metadata.localizedPriceString;
    }

    void InitPrices()
    {
        m_FakePrice.text = UnityInAppsIntegration.Instance.RetrieveLocalizedPrice(OneShotOfferManager.c_CoinsOffer1FakePackID);
        m_Price.text = UnityInAppsIntegration.Instance.RetrieveLocalizedPrice(OneShotOfferManager.c_CoinsOffer1PackID);
    }

    void HandleClickBuy()
    {
        // Stacks the loading menu before starting the purchase.
        MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<LoadingCat>();
        UnityInAppsIntegration.Instance.BuyProduct(OneShotOfferManager.c_CoinsOffer1PackID);
    }

    public void OnOneShotCoinsOfferBought()
    {
        // Records the pack as bought, so OneShotOfferManager.DisplayMaybe no longer queues the
        // offer.
        GameData.PerformUniquePurchase(OneShotOfferManager.c_CoinsOffer1PackID);
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu(this);
    }
}
