using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class UnityInAppsIntegration : MonoBehaviour, IStoreListener
{
    // Product identifiers for all purchasable items
    public const string WelcomePackageInAppID = "com.ralralorgame.kittyjourney.coinspack7";
    public const string FakeWelcomePackageInAppID = "com.miverel.kittyjourney.coinspack4";
    public const string ChristmasPackageInAppID = "com.ralralorgame.kittyjourney.christmaspackage";
    public const string FakeChristmasPackageInAppID = "com.miverel.kittyjourney.fakepack1";
    
    /// <summary>
    /// Set in Awake; the last instance to awake replaces any earlier one.
    /// </summary>
    public static UnityInAppsIntegration Instance;
    
    /// <summary>
    /// Static, so the controller outlives this component and a later instance skips initialization
    /// once it is set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Callbacks added by InitPrice run when initialization succeeds; nothing here removes them, so
    /// each stays subscribed.
    /// </summary>
    public static Action<IStoreController> OnInAppsInitialized;
    
    [HideInInspector]
    public List<string> initializedProducts = new List<string>();
    private static Action<bool> m_RestoreCallback;

    private void Awake()
    {
        Instance = this;
        if (m_StoreController == null)
        {
            Debug.Log("Start Init store controller");
            InitializePurchasing();
        }
    }
    public void InitPrice(Action<IStoreController> _Callback)
    {
        if (m_StoreController==null)
        {
            // Before the store is ready the callback is deferred; afterwards it runs immediately.
            OnInAppsInitialized += _Callback;
        }
        else _Callback(m_StoreController); 
    }
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add all purchasable items
        AddProductToBuilder(ref builder, WelcomePackageInAppID);
        AddProductToBuilder(ref builder, FakeWelcomePackageInAppID);
        AddProductToBuilder(ref builder, ChristmasPackageInAppID);
        AddProductToBuilder(ref builder, FakeChristmasPackageInAppID);
        
        // Add all special offers
        string[] oneShotOfferPriceId = OneShotOfferManager.GetOneShotOfferPriceID();
        // Offer ids go through the same duplicate check, so an id matching one above is added only
        // once.
        foreach (var productId in oneShotOfferPriceId)
        {
            AddProductToBuilder(ref builder, productId);
        }

        // Initialization is asynchronous; the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    
    private void AddProductToBuilder(ref ConfigurationBuilder builder, string productId)
    {
        // initializedProducts keeps each id from being added twice, and fetched ids are never
        // recorded in it.
        if (!initializedProducts.Contains(productId))
        {
            // Every product is consumable and uses its own id on both stores.
            builder.AddProduct(productId, ProductType.Consumable, new IDs
            {
                { productId, AppleAppStore.Name },
                { productId, GooglePlay.Name }
            });
            initializedProducts.Add(productId);
        }
    }
    public void InitializeNewProducts(List<string> productIds)
    {
        HashSet<ProductDefinition> _ItemsHashSet = new HashSet<ProductDefinition>();
        foreach (var productId in productIds)
        {
            _ItemsHashSet.Add(new ProductDefinition(productId, productId, ProductType.Consumable));
        }

        StartCoroutine(WaitAndFetchContent(_ItemsHashSet));
    }

    private IEnumerator WaitAndFetchContent(HashSet<ProductDefinition> _ItemsHashSet)
    {

        // FetchAdditionalProducts needs a controller, so this waits for initialization; the
        // coroutine stops if this object is destroyed first.
        yield return new WaitUntil(() => m_StoreController != null);
        
        // On success the shop is flagged to pick up the new products; a failure only logs through
        // OnInitializeFailed.
        m_StoreController.FetchAdditionalProducts(_ItemsHashSet,
            () =>
            {
                ShopManager.Instance.newProductsAdded = true;
            },
            OnInitializeFailed)
                
            ;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing has failed to initialize. Check InitializationFailureReason for more information.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public string RetrieveLocalizedPrice(string productId)
    {
        // Returns an empty string while the store isn't ready or the id is unknown, so callers can
        // fill labels before prices load.
        if (m_StoreController != null && m_StoreController.products.WithID(productId) != null)
        {
            return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
        }

        return string.Empty;
    }

    public void BuyProduct(string productId)
    {
        // Every failure path closes LoadingCat, which callers such as WelcomePackageMenu stack
        // before buying; otherwise it would stay open.
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: {0}", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                    FacebookAnalyticsEvents.LogInitiatedCheckoutEvent(product.definition.id, product.metadata.isoCurrencyCode,
                        (float)product.metadata.localizedPrice, true);
                    // The amount is passed as 0 at the initiated stage.
                    MonoBehaviourSingleton<Elastic>.Instance.Base.OnPurchaseINAPP(product.definition.id,
                        product.metadata.isoCurrencyCode,
                        0F,
                        AnalyticsBase.PurchaseStatus.initiated,
                        true);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    
                    MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<LoadingCat>();
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<LoadingCat>();
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<LoadingCat>();
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Before you actually try to restore your user's previous purchases, we encourage you to first check whether the user has any previous purchases to restore. In some cases, it's possible that the user may already be entitled to the previously purchased product and restoring in that case will cause the user to overwrite a new subscription or consumable with the older receipt. In this case, the AppleExtensions.restoreTransactions() method will trigger the password prompt on the user's device, but it's possible that the user will be prompted for their password when they don't actually have any purchases to restore.
        // On iOS, we will wait for Apple's response before deciding whether to surface their password.
        // On MacOS (OSX), the validateReceipt() method will make that call automatically to Apple on your behalf, refreshing the local receipt as necessary. If the receipt is not valid, this method will call RefreshReceipt() to request a new one. If you don't need the receipt immediately, you can just call RefreshReceipt() directly. On Mac, both these methods will always cause a password prompt.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("Store initialized");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        // Runs queued price callbacks with the new controller.
        OnInAppsInitialized?.Invoke(controller);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // Validation runs in the background; the reward is granted and Complete returned without
        // waiting for it, so validation only decides which analytics are sent.
        StartCoroutine(ValidateReceipt(args));
        
        MonoBehaviourSingleton<AppsFlyerManager>.Instance.ValidateReceipt(args.purchasedProduct, new Dictionary<string, string>());
        
        ShopManager.Instance.OnPurchaseSucceeded(args.purchasedProduct.definition.id);
        
        // Closes the LoadingCat stacked before the purchase.
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<LoadingCat>();
        
        return PurchaseProcessingResult.Complete;
    }

    private IEnumerator ValidateReceipt(PurchaseEventArgs args)
    {
        UTF8Encoding encoding = new UTF8Encoding();

        // Expects the receipt's Payload to be a JSON string carrying json and signature fields.
        var unityReceipt = (Dictionary<string, object>)MiniJson.JsonDecode(args.purchasedProduct.receipt);
        
        string payload = (string)unityReceipt["Payload"];

        // https://forum.unity.com/threads/iap-receipt-validation-issue.528143/

        Dictionary<string, object> res = new Dictionary<string, object>();
        Dictionary<string, object> androidReceipt = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
        // Sent as data and signature to the URL configured under ReceiptValidationUrl.
        res["data"] = (string)androidReceipt["json"];
        res["signature"] = (string)androidReceipt["signature"];
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        using (WWW www = new WWW(GameSettings.Get("ReceiptValidationUrl"), encoding.GetBytes(MiniJson.JsonEncode(res)), headers))
        {
            yield return www;
            // On any error, analytics are sent as invalid only when the body is exactly "not
            // valid"; other errors send nothing.
            if (!System.String.IsNullOrEmpty(www.error))
            {
                print(www.error + " : " + www.text); //raw JSON response
                if (www.text == "not valid")
                {
                    SendPurchaseEventsToAnalyticPlatforms(args, false);
                }
            }
            else
            {
                //do something when the connection is good
                print(www.text);
                SendPurchaseEventsToAnalyticPlatforms(args);
            }
        }
    }

    private static void SendPurchaseEventsToAnalyticPlatforms(PurchaseEventArgs args, bool valid = true)
    {
        // The price comes from the shop tile with the same ProductId, not from store metadata.
        FacebookAnalyticsEvents.LogPurchasedEvent(args.purchasedProduct.definition.id, args.purchasedProduct.metadata.isoCurrencyCode, ShopManager.Instance.AllTileDatas.Find(T => T.ProductId == args.purchasedProduct.definition.id).Price);
        MonoBehaviourSingleton<Elastic>.Instance.Base.OnPurchaseINAPP(args.purchasedProduct.definition.id,
            args.purchasedProduct.metadata.isoCurrencyCode,
            ShopManager.Instance.AllTileDatas.Find(T => T.ProductId == args.purchasedProduct.definition.id).Price,
            AnalyticsBase.PurchaseStatus.successful,
            valid);
        
        // The AppsFlyerManager purchase event is sent only for validated purchases in iPhone
        // non-debug builds.
        if (valid && !Debug.isDebugBuild && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            MonoBehaviourSingleton<AppsFlyerManager>.Instance.SendPurchaseEvent(args);
        }
    }


    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. 
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu<LoadingCat>();
        // A user cancellation closes the spinner silently; any other reason also shows the failure
        // message.
        if (failureReason != PurchaseFailureReason.UserCancelled)
        {
            MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<BuyResult>().UpdateText(I2.Loc.ScriptLocalization.PurchaseFail);
        }
        MonoBehaviourSingleton<Elastic>.Instance.Base.OnPurchaseINAPP(product.definition.id,
                product.metadata.isoCurrencyCode,
                0f,
                AnalyticsBase.PurchaseStatus.failed,
                true);
        
        FacebookAnalyticsEvents.LogPurchaseCancelledEvent(product.definition.id, product.metadata.isoCurrencyCode, (float)product.metadata.localizedPrice);
    }
    /// <summary>
    /// Unlike RetrieveLocalizedPrice, these two require an initialized store and a known id.
    /// </summary>
    public string GetLocalizedPriceString(string _ProductID)
    {
        return m_StoreController.products.WithID(_ProductID).metadata.localizedPriceString;
    }
    public decimal GetLocalizedPrice(string _ProductID)
    {
        return m_StoreController.products.WithID(_ProductID).metadata.localizedPrice;
    }
}
