/*
 * Exercises the shop end to end through the GameTest engine. Each test sets settings or saved
 * state, drives the game with Engine.Run and Engine.Click, then checks open menus, tile names
 * under the shop content, coins and the analytics strings collected in Sent. A store purchase
 * succeeds only when StoreStandIn.ApproveNextPurchase names the product before the buy click;
 * otherwise it fails. Server writes a catalogue into a temp folder, points ShopServerUrl at it and
 * relaunches, so it must run before any shop call in a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using OBTETEC;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Prefix joined with short product names such as coinspack2 or oneshotoffer1 to form full
	/// product ids; the unpriced-product test uses a bare id without it.
	/// </summary>
	const string Id = "com.ralralorgame.kittyjourney.";
	// A catalogue server folder of this test holding the given shop.json (none for null).
	void Server(string catalogue)
	{
		string dir = Path.Combine(Path.GetTempPath(), "shop-tests");
		// The folder is shared by all tests, so it is wiped first; otherwise a catalogue written
		// by an earlier test would still be served.
		if (Directory.Exists(dir))
			Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		// With null no catalogue file exists, so the download finds nothing.
		if (catalogue != null)
			File.WriteAllText(Path.Combine(dir, ShopHelper.m_downloadRoute), catalogue);
		// Deletes the cached local copy so the relaunch must download the new catalogue instead of
		// reading the previous one.
		File.Delete(Application.persistentDataPath + "/" + ShopHelper.m_localFileName);
		Setting("ShopServerUrl", "file://" + dir);
		// Launch comes last so the new URL is already set when the catalogue is fetched.
		Launch();
	}

	static MenuManager Menus => MenuManager.Instance;
	/// <summary>
	/// Analytics strings recorded by the Elastic singleton; tests look for whole entries with
	/// Contains.
	/// </summary>
	static List<string> Sent => MonoBehaviourSingleton<Elastic>.Instance.Base.Sent;
	static ShopTileData Tile(int id) => ShopManager.Instance.AllTileDatas.Find(t => t.Id == id);
	/// <summary>
	/// Names of direct children only, in hierarchy order, so order assertions check sibling order.
	/// </summary>
	static List<string> Names(string path) => Engine.Find(path).transform.Cast<Transform>().Select(t => t.name).ToList();
	/// <summary>
	/// Keeps only children whose names start with Tile, dropping entries such as VideoAd(Clone).
	/// </summary>
	static List<string> Shown() => Names("Shop/Menus/ShopMenu/content").Where(n => n.StartsWith("Tile")).ToList();

	/// <summary>
	/// Fails if the click did not land, runs the given simulated seconds so coroutines can finish,
	/// then requires that no errors were logged.
	/// </summary>
	static void Click(string path, float seconds = 1f)
	{
		Assert.True(Engine.Click(path), path);
		Engine.Run(seconds);
		Assert.Empty(Engine.Errors);
	}

	static void OpenShop()
	{
		ShopManager.Instance.ShowShopMenu();
		Engine.Run(1f);
		Assert.True(Menus.IsOpen<ShopMenu>());
	}

	static void Buy(string menuPath, string product)
	{
		// Approval has to come before the click; the purchase started by BuyButton would otherwise
		// fail.
		StoreStandIn.ApproveNextPurchase(Id + product);
		Click(menuPath + "/BuyButton");
	}

	static void ClaimChest(int cards)
	{
		Assert.True(Menus.IsOpen<GenericChest>());
		// Waits before claiming and runs 30 s after, so the card reveal has finished before the
		// cards under m_cardsRoot are counted.
		Engine.Run(3f);
		Engine.Send("Rewards/Menus/GenericChest", "ClickClaimButtonOrOverlay");
		Engine.Run(30f);
		Assert.Equal(cards, Names("Rewards/Menus/GenericChest/m_cardsRoot").Count);
	}

	[Fact]
	public void CatalogueIsDownloadedRegisteredAndPricedAtStart()
	{
		// The test does no setup, so the catalogue must already be cached, registered as nine
		// tiles and priced before the test body runs.
		Assert.True(File.Exists(Application.persistentDataPath + "/" + ShopHelper.m_localFileName));
		Assert.Equal(9, ShopManager.Instance.AllTileDatas.Count);
		Assert.Equal("$0.99", Tile(1).LocalizedPrice);
		Assert.Equal(19.99f, Tile(5).Price);
		Assert.Equal("$2.99", Tile(9).AlternativeProductLocalizedPrice);
		Assert.Empty(Names("Shop/HomeOffers"));
	}

	[Fact]
	public void ShopShowsTilesInOrderAndTheAdTileGivesOneCoin()
	{
		OpenShop();
		// Seven of the nine tiles show: 7 and 8 are absent, and 9 and 6 lead ahead of 1 to 5.
		Assert.Equal(new[] { "Tile9", "Tile6", "Tile1", "Tile2", "Tile3", "Tile4", "Tile5" }, Shown());
		// Only text after the first "Tile9" in the screen dump is searched, so these values must
		// appear at or after tile 9.
		string tile = Engine.Screen().Split("Tile9")[1];
		Assert.Contains("m_Price \"$0.99\"", tile);
		Assert.Contains("m_AlternativePrice \"$2.99\"", tile);
		Assert.Contains("amount \"x500\"", tile);

		// Six seconds lets the ad finish before the one-coin reward and its event are checked.
		Click("Shop/Menus/ShopMenu/content/VideoAd(Clone)/MainActionButton", 6f);
		Assert.Equal(1, InitScript.Coins);
		Assert.Contains("ad_watched GetCoins", Sent);
	}

	[Fact]
	public void ShopWithoutConnectionShowsThePopup()
	{
		// Points the connection check at a local address so that it fails, which the assertions
		// below expect.
		Setting("ConnectionCheckUrl", "http://127.0.0.1:9/");
		ShopManager.Instance.ShowShopMenu();
		Engine.Run(1f);
		Assert.True(Menus.IsOpen<NoConnectionPopup>());
		Assert.False(Menus.IsOpen<LoadingCat>());
		Assert.False(Menus.IsOpen<ShopMenu>());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PurchaseFailsUnpaidAndGrantsWhenApproved(bool approved)
	{
		// Started first so that, in the approved case, the receipt has somewhere to be sent.
		ReceiptValidationServer.Start();
		OpenShop();
		// Without approval the store fails the purchase: BuyResult shows the failure text, no
		// coins are granted, and a failed event with price 0 is sent.
		if (approved)
			StoreStandIn.ApproveNextPurchase(Id + "coinspack2");
		Click("Shop/Menus/ShopMenu/content/Tile2/MainActionButton");

		Assert.False(Menus.IsOpen<LoadingCat>());
		Assert.Equal(!approved, Menus.IsOpen<BuyResult>());
		Assert.Equal(approved ? 250 : 0, InitScript.Coins);
		// Exactly one validate_receipt event for the product, so the receipt is sent once per
		// purchase.
		Assert.Equal(approved ? 1 : 0, MonoBehaviourSingleton<AppsFlyerManager>.Instance.Sent.Count(s => s == "validate_receipt " + Id + "coinspack2"));
		// Approved: the receipt went to the validation stand-in, which answers "not valid".
		Assert.Contains(approved ? "purchase " + Id + "coinspack2,USD,2.99,successful,False" : "purchase " + Id + "coinspack2,USD,0,failed,True", Sent);
		if (!approved)
			Assert.Contains("m_Text \"The purchase failed\"", Engine.Screen());
	}

	[Fact]
	public void AProductWithNoStorePriceIsNotSold()
	{
		// One-tile catalogue whose product has no store price; approval is still given, so the
		// blocked sale shows as no coins and no purchase event, successful or failed.
		Server("{ \"tiles\": [ { \"Id\": 1, \"ProductId\": \"unpriced\", \"Prefab\": \"Regular\", \"Items\": [ { \"Type\": \"Coins\", \"Amount\": 100 } ] } ] }");
		OpenShop();
		StoreStandIn.ApproveNextPurchase("unpriced");
		Click("Shop/Menus/ShopMenu/content/Tile1/MainActionButton");
		Assert.Equal(0, InitScript.Coins);
		Assert.DoesNotContain(Sent, s => s.StartsWith("purchase unpriced"));
		Assert.False(Menus.IsOpen<LoadingCat>());
	}

	[Fact]
	public void WelcomePackageAfterLevel17ShowsPricesAndTimerAndGivesItsChest()
	{
		// Level 18 passes the welcome package gate, and the one-shot offer is marked bought first
		// so it does not open on the map as well.
		PlayerPrefs.SetInt("LastUnlockedLevel", 18);
		GameData.PerformUniquePurchase(Id + "oneshotoffer1");
		GameLoop.State = GameState.Map;
		Engine.Run(1f);
		Assert.True(Menus.IsOpen<WelcomePackageMenu>());
		string screen = Engine.Screen();
		Assert.Contains("m_FakePrice \"$9.99\"", screen);
		Assert.Contains("m_Price \"$4.99\"", screen);
		Assert.Contains("m_TimerText \"1 day!\"", screen);

		Buy("Shop/Menus/WelcomePackageMenu", "coinspack7");
		Assert.True(GameData.WasWelcomePackageBought());
		Assert.False(Menus.IsOpen<WelcomePackageMenu>());
		// The welcome chest holds nine cards, worth 150 coins and 3 Mouse boosts.
		ClaimChest(9);
		Assert.Equal(150, InitScript.Coins);
		Assert.Equal(3, InitScript.Instance.GetBoost(BoostType.Mouse));
	}

	[Fact]
	public void OneShotOfferAfterLevel6ShowsPricesAndIsRecordedWhenBought()
	{
		// Level 7 passes the one-shot offer gate; at level 6 the offer does not appear, as the
		// theory further down shows.
		PlayerPrefs.SetInt("LastUnlockedLevel", 7);
		GameLoop.State = GameState.Map;
		Engine.Run(1f);
		Assert.True(Menus.IsOpen<OneShotOfferCoinsMenu>());
		string screen = Engine.Screen();
		Assert.Contains("m_FakePrice \"$2.99\"", screen);
		Assert.Contains("m_Price \"$0.99\"", screen);

		Buy("Shop/Menus/OneShotOfferCoinsMenu", "oneshotoffer1");
		Assert.False(Menus.IsOpen<OneShotOfferCoinsMenu>());
		Assert.True(GameData.HasMadeUniquePurchase(Id + "oneshotoffer1"));
		Assert.Equal(500, InitScript.Coins);
	}

	[Fact]
	public void ChristmasPackageIsQueuedAtStartAndGivesItsRewards()
	{
		// A window spanning the whole year keeps the package active on any date; Launch makes the
		// new settings take effect.
		Setting("ChristmasPackageStart", "01-01");
		Setting("ChristmasPackageEnd", "12-31");
		Launch();
		Assert.True(Menus.IsOpen<ChristmasPackageMenu>());
		Assert.Contains("m_Price \"$7.99\"", Engine.Screen());
		Assert.Equal(new[] { "Offer8" }, Names("Shop/HomeOffers"));

		Buy("Shop/Menus/ChristmasPackageMenu", "christmaspackage");
		Assert.True(GameData.WasChristmasPackageBought());
		// Buying the package also removes its home offer.
		Assert.Empty(Names("Shop/HomeOffers"));
		ClaimChest(4);
		Assert.Equal(500, InitScript.Coins);
	}

	[Theory]
	[InlineData(false, false, false, "Tile9,Tile6,Tile1,Tile2,Tile3,Tile4,Tile5")]
	[InlineData(true, false, false, "Tile7,Tile9,Tile6,Tile1,Tile2,Tile3,Tile4,Tile5")]
	[InlineData(true, true, false, "Tile7,Tile6,Tile1,Tile2,Tile3,Tile4,Tile5")]
	[InlineData(true, false, true, "Tile6,Tile1,Tile2,Tile3,Tile4,Tile5")]
	public void ConditionsAndPlayDecideTheFeaturedOffers(bool welcomeRunning, bool oneShotBought, bool playing, string expected)
	{
		// Tile7 is shown only while the welcome package runs, Tile9 goes once the one-shot offer
		// is bought, and while playing both are hidden, leaving 6 and 1 to 5.
		if (welcomeRunning)
			GameData.SetWelcomePackageStartedIfItHasnt();
		if (oneShotBought)
			GameData.PerformUniquePurchase(Id + "oneshotoffer1");
		if (playing)
			GameLoop.State = GameState.Playing;
		OpenShop();
		Assert.Equal(expected, string.Join(",", Shown()));
	}

	[Theory]
	[InlineData(9, "oneshotoffer1", true)]
	[InlineData(7, "coinspack7", false)]
	public void FeaturedPackBoughtInTheShopIsRoutedAndNotOfferedAgain(int tile, string product, bool shopStaysOpen)
	{
		// Starting the welcome package makes both featured tiles, 7 and 9, available.
		GameData.SetWelcomePackageStartedIfItHasnt();
		OpenShop();
		StoreStandIn.ApproveNextPurchase(Id + product);
		Click("Shop/Menus/ShopMenu/content/Tile" + tile + "/MainActionButton");
		// Buying tile 9 keeps the shop open; tile 7 closes it for a chest, so the shop is reopened
		// before the tiles are checked again.
		Assert.Equal(shopStaysOpen, Menus.IsOpen<ShopMenu>());
		Assert.Equal(!shopStaysOpen, Menus.IsOpen<GenericChest>());
		if (!shopStaysOpen)
		{
			Menus.CloseMenu<GenericChest>();
			OpenShop();
		}
		// Tile6 must still appear exactly once after the bought tile is removed.
		Assert.Equal(1, Shown().Count(n => n == "Tile6"));
		Assert.DoesNotContain("Tile" + tile, Shown());
	}

	[Theory]
	[InlineData(6, false, 0, 0)]
	[InlineData(7, false, 1, 0)]
	[InlineData(7, true, 0, 0)]
	[InlineData(18, false, 1, 2)]
	public void OffersAppearByLevelAndTheOneShotOnlyOnceARun(int openLevel, bool oneShotBought, int oneShots, int welcomes)
	{
		// Rows: level 6 shows nothing; level 7 shows the one-shot offer once over two map entries,
		// or never if already bought; level 18 shows it once and the welcome package on each
		// entry.
		PlayerPrefs.SetInt("LastUnlockedLevel", openLevel);
		if (oneShotBought)
			GameData.PerformUniquePurchase(Id + "oneshotoffer1");
		int seenOneShot = 0, seenWelcome = 0;
		for (int map = 0; map < 2; map++)
		{
			// Twice in a frame, as the map state and a data sync at start do: each menu is queued once.
			GameLoop.State = GameLoop.State = GameState.Map;
			// Three one-second steps per entry, closing each menu as it is seen, give a menu
			// queued behind another time to open and be counted.
			for (int i = 0; i < 3; i++)
			{
				Engine.Run(1f);
				if (Menus.IsOpen<OneShotOfferCoinsMenu>())
				{
					seenOneShot++;
					Menus.CloseMenu<OneShotOfferCoinsMenu>();
				}
				if (Menus.IsOpen<WelcomePackageMenu>())
				{
					seenWelcome++;
					Menus.CloseMenu<WelcomePackageMenu>();
				}
			}
		}
		Assert.Equal(oneShots, seenOneShot);
		Assert.Equal(welcomes, seenWelcome);
	}

	[Fact]
	public void AtMostTwoHomeOffersAndAFailingOneTakesNoSlot()
	{
		// Doubled braces are literal in string.Format; each entry ends with a comma, including the
		// last.
		string offer = "{{ \"Id\": {0}, \"ProductId\": \"p{1}\", \"Conditions\": [ {2} ] }},";
		// Four offers in order: 7 with a ChristmasPackageCondition that fails here, then 8, 7 and
		// 8 with none. The result, Offer8 then Offer7 with pack 7, shows the failing offer takes
		// no slot and only two are placed.
		Server("{ \"tiles\": [" + string.Format(offer, 7, 1, "{ \"$type\": \"ChristmasPackageCondition\" }") + string.Format(offer, 8, 2, "")
			+ string.Format(offer, 7, 3, "") + string.Format(offer, 8, 4, "") + "] }");
		Assert.Equal(new[] { "Offer8", "Offer7" }, Names("Shop/HomeOffers"));
		// The second home-offer slot sits at y -160.
		Assert.Equal(-160f, Engine.Find("Shop/HomeOffers/Offer7").transform.localPosition.y);
		Assert.Equal(7, Engine.Find("Shop/HomeOffers/Offer7").GetComponent<OfferPrefabController>().m_PackID);
	}

	[Theory]
	[InlineData((string)null)]
	[InlineData("{ \"tiles\": [ { \"Id\": 1, ")]
	[InlineData("{ \"tiles\": [ { \"$type\": \"System.IO.FileInfo\" } ] }")]
	public void MissingOrBrokenCatalogueKeepsTheShopClosed(string catalogue)
	{
		Server(catalogue);
		ShopManager.Instance.ShowShopMenu();
		// Eleven seconds give the shop time to give up loading; neither the shop nor the loading
		// menu may remain open.
		Engine.Run(11f);
		Assert.False(Menus.IsOpen<ShopMenu>());
		Assert.False(Menus.IsOpen<LoadingCat>());
	}
}
