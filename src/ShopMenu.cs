/*
 * Shop window that builds its tiles each time it opens and destroys them when it closes. On open
 * it pulls the condition-filtered list from ShopManager, adds a rewarded-video tile when an ad is
 * ready, sorts by Priority and puts special offers first outside gameplay. Each shown tile's
 * prefab is loaded from Resources and wired to Buy. The lives, coins and star chest displays are
 * raised onto CanvasGlobal while the shop is open, except in the ShopEdit scene. ShopManager calls
 * RefreshShopContents after a purchase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class ShopMenu : Menu
{
    #region Injections

    [Inject(Id = "Lifes")] CanvasLayerModifier i_LivesDisplayModifier;
    [Inject(Id = "Coins")] CanvasLayerModifier i_CoinsDisplayModifier;
    [Inject(Id = "StarChest")] CanvasLayerModifier i_StarChestDisplayModifier;

    #endregion

    [Header("Prefabs")]
    [SerializeField] ShopTile m_videoAdTilePrefab;
    [SerializeField] ShopTile m_regularTilePrefab;
    [SerializeField] ShopTile m_featuredTilePrefab;

    [Header("References")]    
    [SerializeField] Transform content;
    public Transform Content => content;

    [SerializeField] ScrollRect scrollArea;
    [SerializeField] RectTransform mask;

    /// <summary>
    /// Every tile spawned by this menu, including the ad tile; ClearShopContents destroys their
    /// objects.
    /// </summary>
    List<ShopTile> m_shownTiles = new List<ShopTile>();

    List<ShopTileData> m_tileDatas;
    ShopVideoAdTile m_adTile;

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

        RetrieveData();
        ShowShopContents();
        SetLivesAndCoinsDisplay(false);
        scrollArea.movementType = ScrollRect.MovementType.Clamped;
    }

    /// <summary>
    /// With isReset false, the three displays are raised onto CanvasGlobal. With true, they are
    /// reset outside gameplay and deactivated during play.
    /// </summary>
    private void SetLivesAndCoinsDisplay(bool isReset)
    {
        if (SceneManager.GetActiveScene().name != "ShopEdit")
        {
            if (isReset)
            {
                if (OBTETEC.GameLoop.State != GameState.Playing)
                {
                    i_LivesDisplayModifier.ResetLayer();
                    i_CoinsDisplayModifier.ResetLayer();
                    i_StarChestDisplayModifier.ResetLayer();
                }
                else
                {
                    i_LivesDisplayModifier.DeactiveLayer();
                    i_CoinsDisplayModifier.DeactiveLayer();
                    i_StarChestDisplayModifier.DeactiveLayer();
                }
            }
            else
            {
                i_LivesDisplayModifier.UpdateLayer(0, "CanvasGlobal");
                i_CoinsDisplayModifier.UpdateLayer(0, "CanvasGlobal");
                i_StarChestDisplayModifier.UpdateLayer(0, "CanvasGlobal");
            }
        }
    }

    protected override void CloseWindowInternal()
    {
        // The displays are restored before the base close and the tile teardown.
        SetLivesAndCoinsDisplay(true);
        base.CloseWindowInternal();

        ClearShopContents();        
    }

    void ClearShopContents()
    {
        foreach (var tile in m_shownTiles)
        {
            if(tile != null && tile.gameObject != null)
                Destroy(tile.gameObject);
        }
    }

    // Ads
    bool IsAdAvailable()
    {
        // An ad tile is offered only when a rewarded ad is loaded and the GetCoins ad type is
        // still allowed.
        return AdsManager.Instance.GetRewardedUnityAdsReady() && AdsManager.Instance.CanShowAds(RewardedAdsType.GetCoins);
    }

    void RetrieveData()
    {
        m_tileDatas = ShopManager.Instance.GetTileData();
    }

    void ShowShopContents()
    {

        //  Ad Tile
        if (IsAdAvailable())
        {
            m_adTile = (ShopVideoAdTile)Instantiate(m_videoAdTilePrefab);
            m_adTile.transform.SetParent(content);
            m_adTile.transform.localPosition = Vector3.zero;
            m_adTile.transform.localScale = Vector3.one;
            var button = m_adTile.MainActionButton;
            button.onClick.RemoveAllListeners();
            // Subscribes OnVideoAdWatched just before the ad shows and records the button position
            // for the coin animation; OnVideoAdWatched unsubscribes itself.
            button.onClick.AddListener(() =>
            {
                AdsManager.Instance.VideoEnded += OnVideoAdWatched;
                AdsManager.Instance.ShowAds(RewardedAdsType.GetCoins);
                buttonPosition = button.transform.position;
            });
            m_shownTiles.Add(m_adTile);
        }
        
        //  load prefabs in order
        m_tileDatas = m_tileDatas.OrderBy(t => t.Priority).ToList();

        //  check if we need to bring a featured product to front
        var featuredDatas = m_tileDatas.Where(t => t.GetType() == typeof(SpecialOfferTileData)).ToList();
        // Special offers are pulled out of the sorted list. Outside gameplay they are reinserted
        // at the front in Priority order; during gameplay they are left out.
        if (featuredDatas != null)
        {
            m_tileDatas = m_tileDatas.Where(t => t.GetType() != typeof(SpecialOfferTileData)).ToList();
            if (OBTETEC.GameLoop.State != GameState.Playing)
            {
                m_tileDatas.InsertRange(0, featuredDatas);
            }
            else
            {
                foreach (var fd in featuredDatas)
                {
                    m_tileDatas.Remove(fd);
                }
            }
        }

        //  instantiating prefabs
        foreach (var tile in m_tileDatas)
        {
            // ShownInMenu is set true when all conditions pass and is never cleared here. A tile
            // with null Conditions shows only if its data already has ShownInMenu true.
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
                    tile.ShownInMenu = true;
                }
            }

            if (tile.ShownInMenu)
            {
                ShopBuyableTile newTile = null;

                if (!string.IsNullOrEmpty(tile.Prefab))
                {
                    // Prefab is a name under Resources/Shop/Tiles.
                    var prefab = Resources.Load<ShopBuyableTile>("Shop/Tiles/" + tile.Prefab);
                    newTile = Instantiate(prefab);

                    if (newTile != null)
                    {
                        newTile.transform.SetParent(content);
                        newTile.transform.localPosition = Vector3.zero;
                        newTile.transform.localScale = Vector3.one;
                        newTile.InitData(tile);

                        m_shownTiles.Add(newTile);

                        newTile.MainActionButton.onClick.RemoveAllListeners();
                        // The lambda captures this tile's data, so each button buys its own
                        // ProductId.
                        newTile.MainActionButton.onClick.AddListener(() =>
                        {
                            Buy(tile.ProductId);
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the tiles from fresh ShopManager data.
    /// </summary>
    public void RefreshShopContents()
    {
        ClearShopContents();
        RetrieveData();
        ShowShopContents();
    }

    Vector3 buttonPosition;
    /// <summary>
    /// Only a fully watched ad pays one coin, shown at the stored button position and offset 30
    /// units down. The ad tile is removed once no further ads are available.
    /// </summary>
    void OnVideoAdWatched(bool _watchedEntirely)
    {
        if (_watchedEntirely)
        {
            // give reward
            AdsManager.Instance.AddWatchedAds(RewardedAdsType.GetCoins);

            Elastic.Instance.OnAdWatched(RewardedAdsType.GetCoins.ToString());
            var yOffset = -30f;
            InitScript.Instance.AddCoins(ItemSource.coinShop, 1, buttonPosition, 0f, 1, yOffset);

            // destroy ad tile if its not available anymore
            if (!IsAdAvailable())
            {
                m_shownTiles.Remove(m_adTile);
                if (m_adTile != null)
                    Destroy(m_adTile.gameObject);
            }
        }
        AdsManager.Instance.VideoEnded -= OnVideoAdWatched;
    }

    /// <summary>
    /// Shows the loading overlay and plays a click before starting the store purchase; nothing here
    /// closes the overlay.
    /// </summary>
    public void Buy(string productId)
    {
        Debug.Log("bought: " + productId);
        MenuManager.Instance.StackMenu<LoadingCat>();
       
        _sfxManager.PlayClick();

        UnityInAppsIntegration.Instance.BuyProduct(productId);
    }

    /// <summary>
    /// Always returns false for this menu.
    /// </summary>
    public override bool BlockAction()
    {
        return false;
    }

}
