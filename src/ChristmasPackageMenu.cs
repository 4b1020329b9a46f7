/*
 * Fills in two store prices once the purchase system hands over its controller, and starts the
 * package purchase behind a loading screen. When the purchase completes it marks this year's
 * package as bought. It then sets up the chest menu with the package tile's items, queues the
 * chest and closes itself.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// Offers the Christmas package while its window is on; bought, it opens the package chest with the catalogue tile's items.
public class ChristmasPackageMenu : Menu
{
	[SerializeField] Button BuyButton;
	[SerializeField] Text m_FakePrice;
	[SerializeField] Text m_Price;

	void Start()
	{
		BuyButton.onClick.AddListener(HandleClickBuy);
	}

	protected override void OpenWindowInternal()
	{
		base.OpenWindowInternal();
		// The prices are written only when InitPrice calls InitPrices back with the store
		// controller.
		UnityInAppsIntegration.Instance.InitPrice(InitPrices);
	}

	void InitPrices(IStoreController controller)
	{
		// m_FakePrice shows the price of a separate store product, and m_Price shows the package's
		// own price.
		m_FakePrice.text = controller.products.WithID(UnityInAppsIntegration.FakeChristmasPackageInAppID).metadata.localizedPriceString;
		m_Price.text = controller.products.WithID(UnityInAppsIntegration.ChristmasPackageInAppID).metadata.localizedPriceString;
	}

	void HandleClickBuy()
	{
		MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<LoadingCat>();
		UnityInAppsIntegration.Instance.BuyProduct(UnityInAppsIntegration.ChristmasPackageInAppID);
	}

	public void OnChristmasPackageBought()
	{
		MenuManager menus = MonoBehaviourSingleton<MenuManager>.Instance;
		// The flag is set first, so ChristmasPackageCondition stops holding; it is kept per
		// calendar year.
		GameData.SetChristmasPackageBought(true);
		GenericChest chest = menus.GetMenu<GenericChest>();
		chest.OnlyShowChest = true;
		// The chest's rewards are set up while the item source is christmasPackageChest.
		InitScript.Instance.ItemSourceContext = ItemSource.christmasPackageChest;
		chest.ScaleCards = 0.8f;
		// The rewards are the items of the catalogue tile whose product id is the package's.
		chest.SetRewards(ShopManager.Instance.AllTileDatas.Find(t => t.ProductId == UnityInAppsIntegration.ChristmasPackageInAppID).Items.ToArray());
		menus.QueueMenu<GenericChest>(true).SetSkin(2);
		menus.CloseMenu<ChristmasPackageMenu>();
	}
}
