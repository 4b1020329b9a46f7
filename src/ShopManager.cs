/*
 * Loads the shop configuration, prices its products through the in-app purchase integration,
 * spawns up to two offer widgets and grants rewards when a purchase succeeds. Awake stores the
 * singleton and starts InitializePurchasingRequirements. That coroutine triggers the download,
 * then waits for newProductsAdded and a non-empty AllTileDatas before it fills in prices and sets
 * canShowMenu. DownloadConfig writes the fetched file to persistent storage, and
 * ReadAndApplyStoredConfiguration deserializes it through ShopHelper into AllTileDatas.
 * ShowShopMenu checks connectivity, then WaitToShowShopMenu polls canShowMenu for up to ten
 * seconds. OnPurchaseSucceeded looks up the bought tile, grants its items through ApplyItems and
 * refreshes an open ShopMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently woken instance wins; ShopMenu reaches the shop data
    /// through it.
    /// </summary>
    public static ShopManager Instance;

    /// <summary>
    /// Offer widgets spawned by ReadAndApplyStoredConfiguration; OnPurchaseSucceeded searches this
    /// list by pack id to destroy the widget matching a bought tile.
    /// </summary>
    List<OfferPrefabController> m_OfferController = new List<OfferPrefabController>();

    void Awake()
    {
        Instance = this;
        // Queues the Christmas package menu only while the package is available and has not been
        // bought.
        if (GameData.ChristmasPackageAvailable() && !GameData.WasChristmasPackageBought())
        {
            MenuManager.Instance.QueueMenu<ChristmasPackageMenu>(false);
        }

        // Started from Awake so the configuration download and price lookup begin before the
        // player opens the shop.
        StartCoroutine(InitializePurchasingRequirements());

    }

    /// <summary>
    /// Gate polled by WaitToShowShopMenu. It becomes true only at the end of
    /// InitializePurchasingRequirements and is set false by download or deserialization failures.
    /// </summary>
    private bool canShowMenu;
    [HideInInspector]
    public bool newProductsAdded;
    /// <summary>
    /// When false, the test route, test local file name and test deserialization are used, because
    /// the flag is passed negated as useTestVersion.
    /// </summary>
    public bool UseLiveConfig;

    /// <summary>
    /// Chains the download, product registration and price lookup. If newProductsAdded is never
    /// set, or the tile list stays null or empty, the waits never end and canShowMenu stays false.
    /// </summary>
    IEnumerator InitializePurchasingRequirements()
    {
        RetrieveConfigurationsFromServer();

        yield return new WaitWhile(() => !newProductsAdded);

        yield return new WaitWhile(() => AllTileDatas == null || (AllTileDatas != null && AllTileDatas.Count == 0));

        // Prices come from the store by ProductId: LocalizedPrice is the display string and Price
        // is the numeric value cast to float.
        foreach (var tileData in AllTileDatas)
        {
            tileData.LocalizedPrice = UnityInAppsIntegration.Instance.GetLocalizedPriceString(tileData.ProductId);
            tileData.Price = (float)UnityInAppsIntegration.Instance.GetLocalizedPrice(tileData.ProductId);
        }

        // Runs as a second pass after every tile is priced, so the referenced tile already has its
        // LocalizedPrice. A tile with AlternativeProductIdUsedForPricing copies the price string
        // of the first tile whose ProductId equals it; if none matches, the field is left
        // unchanged.
        foreach (var tileData in AllTileDatas)
        {
            if (!string.IsNullOrEmpty(tileData.AlternativeProductIdUsedForPricing))
            {
                foreach (var altReference in AllTileDatas)
                {
                    if (tileData.AlternativeProductIdUsedForPricing == altReference.ProductId)
                    {
                        tileData.AlternativeProductLocalizedPrice = altReference.LocalizedPrice;
                        break;
                    }
                }
            }
        }

        canShowMenu = true;
    }


    [SerializeField] GameObject m_OffersContainer;
    [SerializeField] GameObject m_OfferPrefab;

    public List<ShopTileData> AllTileDatas { get; private set; }


    /// <summary>
    /// On download success the configuration is read and applied. On timeout or error, a ten-second
    /// connection check runs. If connected, ReadAndApplyStoredConfiguration still runs; otherwise
    /// canShowMenu is cleared.
    /// </summary>
    void RetrieveConfigurationsFromServer()
    {
        StartCoroutine(DownloadConfig(() =>
        {
            ReadAndApplyStoredConfiguration();
        }, () =>
        {
            StartCoroutine(NetworkManager.CheckInternetConnection(10f, connected =>
            {
                if (connected)
                {
                    ReadAndApplyStoredConfiguration();
                }
                else
                {
                    canShowMenu = false;
                }
            }
            ));
        }, !UseLiveConfig));
    }

    /// <summary>
    /// Requests ShopHelper's server URL plus the live or test route and polls once per frame. If
    /// the timeout check trips first, onFailure runs and the request is disposed.
    /// </summary>
    static IEnumerator DownloadConfig(Action onSuccess = null, Action onFailure = null, bool useTestVersion = false)
    {
        var time = DateTime.Now;
        var url = ShopHelper.m_serverUrl + "/" + (useTestVersion ? ShopHelper.m_testDownloadRoute : ShopHelper.m_downloadRoute);
        var www = new WWW(url);

        while (!www.isDone)
        {
            if ((DateTime.Now - time).Seconds > 5f)
            {
                onFailure?.Invoke();
                www.Dispose();
                yield break;
            }

            yield return null;
        }

        // Saves only a complete response that has no error, overwriting the live or test file
        // under persistentDataPath. If the sizes differ but no error is reported, neither callback
        // runs.
        if (www.bytesDownloaded == www.bytes.Length && string.IsNullOrEmpty(www.error))
        {
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + (useTestVersion ? ShopHelper.m_localTestFileName : ShopHelper.m_localFileName), www.bytes);

            onSuccess?.Invoke();
        }
        else if (!string.IsNullOrEmpty(www.error))
        {
            onFailure?.Invoke();
        }

        www.Dispose();
    }

    /// <summary>
    /// Replaces AllTileDatas with the deserialized tiles. Every ProductId not yet in
    /// initializedProducts is collected and passed to InitializeNewProducts in one call. Tiles with
    /// Id 7 or 8 become offer widgets, at most two; a tile is skipped if any of its conditions
    /// fails. For example, if both pass they get slots 0 and 1, but if tile 7 fails, tile 8 gets
    /// slot 0.
    /// </summary>
    private void ReadAndApplyStoredConfiguration()
    {
        ShopHelper.DeserializeConfigFile(shopContents =>
        {
            AllTileDatas = shopContents.tiles;

            var initializableProducts = new List<string>();
            var offerCounter = 0;
            foreach (var tileData in AllTileDatas)
            {
                if (!UnityInAppsIntegration.Instance.initializedProducts.Contains(tileData.ProductId))
                {
                    initializableProducts.Add(tileData.ProductId);
                }

                if (tileData.Id == 7 || tileData.Id == 8)
                {
                    if (offerCounter < 2)
                    {
                        var check = false;
                        if (tileData.Conditions != null)
                        {
                            foreach (var condition in tileData.Conditions)
                            {
                                if (!condition.Check())
                                {
                                    check = true; break;
                                }
                            }
                        }

                        if (check)
                        {
                            // The ProductId was already collected above, so skipping here only
                            // prevents the widget from being spawned.
                            continue;
                        }

                        var offerGO = Instantiate(m_OfferPrefab, m_OffersContainer.transform);
                        var offerController = offerGO.GetComponent<OfferPrefabController>();

                        m_OfferController.Add(offerController);

                        offerController.Init(offerCounter, tileData.Id);


                        offerCounter++;
                    }
                }
            }

            UnityInAppsIntegration.Instance.InitializeNewProducts(initializableProducts);
        }, error =>
        {
            canShowMenu = false;
            if (error.Equals(ShopHelper.m_Error_FileNotFound))
            {
                Debug.LogError("ERROR! on downloading SHOP CONFIGURATION file from server");
            }
            else if (error.Equals(ShopHelper.m_Error_Fail))
            {
                Debug.LogError("ERROR! on SHOP CONFIGURATION  deserialization");
            }
        }, !UseLiveConfig);
    }

    /// <summary>
    /// Toggles the whole container, so every spawned offer widget shows or hides together.
    /// </summary>
    public void ActiveShopOffers(bool _Active)
    {
        m_OffersContainer.gameObject.SetActive(_Active);
    }

    /// <summary>
    /// Returns a new filtered list and leaves AllTileDatas unchanged.
    /// </summary>
    public List<ShopTileData> GetTileData()
    {
        return FilterOutForCurrentPlayer(AllTileDatas);
    }

    /// <summary>
    /// Keeps a tile only when all of its conditions check true. A tile whose Conditions is null is
    /// kept, and an empty list also passes because 0 &gt;= 0.
    /// </summary>
    private List<ShopTileData> FilterOutForCurrentPlayer(List<ShopTileData> tiles)
    {

        var output = new List<ShopTileData>();
        foreach (var tile in tiles)
        {
            Debug.Log(tile.Id);

            if (tile.Conditions != null)
            {
                int conditionsMet = 0;

                foreach (var condition in tile.Conditions)
                {

                    if (condition.Check())
                    {
                        conditionsMet++;
                    }
                }

                if (conditionsMet >= tile.Conditions.Count)
                {
                    output.Add(tile);
                }
            }
            else
            {
                output.Add(tile);
            }
        }

        return output;
    }

    /// <summary>
    /// Waits until canShowMenu is set or ten real-time seconds pass, then closes the loading
    /// overlay. The shop opens only if the wait ended before the ten-second mark.
    /// </summary>
    IEnumerator WaitToShowShopMenu()
    {
        var startTime = Time.realtimeSinceStartup;
        yield return new WaitUntil(() => canShowMenu || startTime + 10 < Time.realtimeSinceStartup);
        MenuManager.Instance.CloseMenu<LoadingCat>();

        if (startTime + 10 > Time.realtimeSinceStartup)
        {
            MenuManager.Instance.StackMenu<ShopMenu>();
        }
        else
        {
            // The message names the first unmet step, checked in init order: products, then the
            // tile list, then tile count.
            Debug.LogError($"Problem at init: " + (!newProductsAdded ? "new products are not added yet" : AllTileDatas==null ? "tiles are not created yet" : AllTileDatas.Count == 0 ? "no tiles have been added yet" : canShowMenu ? "timeout" : "Error on file downloading"));
        }
    }

    /// <summary>
    /// Works as a toggle. It closes an open shop; otherwise it shows the loading overlay and checks
    /// connectivity for up to ten seconds. Without a connection, the overlay is swapped for the
    /// no-connection popup.
    /// </summary>
    public void ShowShopMenu()
    {
        MenuManager.Instance.ShouldBlockAction();
        if (MenuManager.Instance.IsOpen<ShopMenu>())
        {
            MenuManager.Instance.CloseMenu<ShopMenu>();
        }
        else
        {
            MenuManager.Instance.StackMenu<LoadingCat>();

            // (SHOP_01_2018-808) check connection first
            StartCoroutine(NetworkManager.CheckInternetConnection(10f, connected =>
            {
                if (connected)
                {
                    StartCoroutine(WaitToShowShopMenu());
                }
                else
                {
                    MenuManager.Instance.CloseMenu<LoadingCat>();
                    MenuManager.Instance.StackMenu<NoConnectionPopup>().IsFacebookIssue(false);
                }
            }
            ));
        }
    }

    /// <summary>
    /// Acts on the first tile whose ProductId equals purchaseId. Types are compared exactly, so
    /// only SpecialOfferTileData and plain ShopTileData are handled. A special offer marks the key
    /// of each OneShotOfferCondition as purchased. It then routes two hard-coded package IDs to
    /// their own menus, closing the shop first, and grants items only for other one-shot offers.
    /// </summary>
    public void OnPurchaseSucceeded(string purchaseId)
    {
        using (var it = AllTileDatas.GetEnumerator())
        {
            while (it.MoveNext())
            {
                var tiledata = it.Current;
                if (tiledata.ProductId.Equals(purchaseId))
                {

                    if (tiledata.GetType() == typeof(SpecialOfferTileData))
                    {
                        var special = (SpecialOfferTileData)tiledata;
                        if (special.Conditions != null)
                        {
                            foreach (var c in special.Conditions)
                            {
                                if (c is OneShotOfferCondition)
                                {
                                    GameData.PerformUniquePurchase(((OneShotOfferCondition)c).UniquePurchaseKey, true);
                                }
                            }
                        }

                        if (purchaseId == "com.ralralorgame.kittyjourney.coinspack7")
                        {
                            if (MenuManager.Instance.IsOpen<ShopMenu>())
                            {
                                MenuManager.Instance.CloseMenu<ShopMenu>();
                            }
                            MenuManager.Instance.GetMenu<WelcomePackageMenu>().OnWelcomePackageBought();
                        }
                        else if (purchaseId == "com.ralralorgame.kittyjourney.christmaspackage")
                        {
                            if (MenuManager.Instance.IsOpen<ShopMenu>())
                            {
                                MenuManager.Instance.CloseMenu<ShopMenu>();
                            }

                            MenuManager.Instance.GetMenu<ChristmasPackageMenu>().OnChristmasPackageBought();
                        }
                        else if (OneShotOfferManager.IsOneShotOffer(purchaseId))
                        {
                            OneShotOfferManager.OnOneShotOfferBought(purchaseId);
                            ApplyItems(tiledata);
                        }
                    }
                    else if (tiledata.GetType() == typeof(ShopTileData))
                    {
                        ApplyItems(tiledata);
                    }

                    // Destroys the offer widget spawned for this tile Id, if there is one.
                    var offerController = m_OfferController.Find(T => T.m_PackID == tiledata.Id);
                    if (offerController != null)
                        Destroy(offerController.gameObject);

                    break;
                }
            }
        }

        // Rebuilds an open shop so that tiles whose conditions changed with this purchase are
        // filtered again.
        if (MenuManager.Instance.IsOpen<ShopMenu>()) MenuManager.Instance.GetMenu<ShopMenu>().RefreshShopContents();
    }

    /// <summary>
    /// Grants each RewardStack by type through InitScript with its ItemSourceContext; types not
    /// listed are ignored.
    /// </summary>
    void ApplyItems(ShopTileData _TileData)
    {
        var boostShop = MenuManager.Instance.GetMenu<BoostShop>();
        foreach (var rewardStack in _TileData.Items)
        {

            switch (rewardStack.Type)
            {
                case RewardStack.RewardType.InfiniteLives:
                    InitScript.Instance.SetInfiniteLivesEndTime(InitScript.Instance.ItemSourceContext, rewardStack.Amount);
                    break;
                case RewardStack.RewardType.Coins:
                    // Coins start from the pointer's world position, flattened to z = 0 by the
                    // Vector2 cast.
                    InitScript.Instance.AddCoins(InitScript.Instance.ItemSourceContext, rewardStack.Amount, (Vector3)(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), 0f, 12, -1f);
                    break;
                case RewardStack.RewardType.RandomPowerup:
                    // The two random cases differ only in the flags passed to GetRandomBoost.
                    var powerup = boostShop.GetRandomBoost(true, true);
                    InitScript.Instance.AddBoost(InitScript.Instance.ItemSourceContext, powerup, rewardStack.Amount);
                    break;
                case RewardStack.RewardType.RandomBooster:
                    var booster = boostShop.GetRandomBoost(false, false);
                    InitScript.Instance.AddBoost(InitScript.Instance.ItemSourceContext, booster, rewardStack.Amount);
                    break;
                case RewardStack.RewardType.RestoreLives:
                    InitScript.Instance.RestoreLifes(InitScript.Instance.ItemSourceContext);
                    break;
                case RewardStack.RewardType.SpecificPowBoost:
                    InitScript.Instance.AddBoost(InitScript.Instance.ItemSourceContext, rewardStack.PowBoostIfAny, rewardStack.Amount);
                    break;
                case RewardStack.RewardType.Cat:
                    // Unlocks the cat by its enum name and queues the cat selector so the player
                    // can see it.
                    GameData.UnlockPremiumCat(rewardStack.PremiumCat.ToString(), true);
                    MenuManager.Instance.QueueMenu<CatSelectorMenu>(false);
                    break;
                default:
                    break;
            }
        }
    }
}
