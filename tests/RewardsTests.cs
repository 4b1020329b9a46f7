/*
 * Checks the reward side of the game: the star bar and star chest, loot rolls from the
 * LootManager's rarity pools, charm duplicates and upgrades, generic chest and mailbox card fans,
 * reward display and the charm carousel. Private state is reached through Get, and the LootManager
 * is taken from the StarChestView menu, so rolls use the pools the scene sets up. Random rolls are
 * checked by reseeding UnityEngine.Random, reading the first value, then reseeding with the same
 * seed so the code under test draws that same value. Progress is driven through PlayerPrefs keys
 * such as LastUnlockedLevel and CharmDupes_CharmPaw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBTETEC;
using OBTETEC.Charms;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public class RewardsTests : GameTest
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static MenuManager Menus => MenuManager.Instance;
	static LootManager Loot => Get<LootManager>(Menus.GetMenu<StarChestView>(), "_lootManager");

	/// <summary>
	/// Walks base types until one declares the field; a name absent from the whole chain ends with
	/// t null and a NullReferenceException.
	/// </summary>
	static T Get<T>(object o, string name)
	{
		Type t = o.GetType();
		while (t.GetField(name, Fields) == null)
			t = t.BaseType;
		return (T)t.GetField(name, Fields).GetValue(o);
	}

	/// <summary>
	/// Press and release each get their own frame, so handlers that poll the button state see both.
	/// </summary>
	static void Tap()
	{
		Engine.MouseDown();
		Engine.Step();
		Engine.MouseUp();
		Engine.Step();
	}

	static void Level(int level) => PlayerPrefs.SetInt("LastUnlockedLevel", level);
	/// <summary>
	/// First throws if no charm in the pool has the name.
	/// </summary>
	static Charm Charm(string name) => Get<List<Charm>>(Loot, "_charmPool").First(c => c.GetName() == name);
	static string Text(Transform t, string path = null) => (path == null ? t : t.Find(path)).GetComponent<Text>().text;
	static Transform[] Cards(string path) => Engine.Find("Rewards/Menus/" + path).transform.Cast<Transform>().ToArray();

	/// <summary>
	/// Tab followed by 15 seconds brings the bar to full, which hides BuyButton and lets OpenButton
	/// take the click.
	/// </summary>
	static void OpenStarChest()
	{
		Engine.Key(KeyCode.Tab);
		Engine.Run(15);
		Assert.True(Engine.Click("Rewards/StarBar/OpenButton"));
	}

	[Fact]
	public void StarBar_FullBarOpensTheChestElseTheInfoPopup()
	{
		// An unfilled bar answers the buy button with the info popup; after the chest opens, the
		// bar reads 0/20 and StarInventory is 0.
		Assert.True(Engine.Click("Rewards/StarBar/BuyButton"));
		Assert.True(Menus.IsOpen<StarChestPopupView>());
		Menus.CloseMenu<StarChestPopupView>();
		Engine.Key(KeyCode.Tab);
		Engine.Run(15);
		Assert.False(Engine.Find("Rewards/StarBar/BuyButton").activeSelf);
		Assert.True(Engine.Click("Rewards/StarBar/OpenButton"));
		Assert.True(Menus.IsOpen<StarChestView>());
		Assert.Equal("0/20", Text(Engine.Find("Rewards/StarBar/ProgressText").transform));
		Assert.Equal(0, PlayerPrefs.GetInt("StarInventory"));
	}

	[Fact]
	public void StarBar_StarsWonOnLevelsFlyInOnce()
	{
		// Levels 1 and 2 won with 3 and 2 stars make 5; re-enabling the bar twice must add them
		// only once, so the bar stays at 5/20.
		Level(3);
		PlayerPrefs.SetInt("Stars1", 3);
		PlayerPrefs.SetInt("Stars2", 2);
		GameObject bar = Engine.Find("Rewards/StarBar");
		for (int i = 0; i < 2; i++)
		{
			bar.SetActive(false);
			bar.SetActive(true);
			Engine.Run(5);
		}
		Assert.Equal("5/20", Text(bar.transform, "ProgressText"));
		Assert.Equal(5, PlayerPrefs.GetInt("StarInventory"));
	}

	[Fact]
	public void StarChest_DealsThreeCardsAndGrantsWhatTheyShow()
	{
		Level(4);
		// Five lives minus four leaves one, which is where the expected lives count starts; lives
		// from cards are capped at 5.
		InitScript.Instance.SpendLife(4);
		OpenStarChest();
		Engine.Run(2.5f);
		// One tap after the chest animation deals the cards; at level 4 the third card is a charm.
		Tap();
		Engine.Run(8);
		Transform[] cards = Cards("StarChestView/_cardParent");
		Assert.Equal(3, cards.Length);
		Assert.IsType<StarChestCardCharm>(cards[2].GetComponent<StarChestCard>());
		int coins = 0, lives = 1;
		var boosts = new Dictionary<BoostType, int>();
		foreach (Transform card in cards)
		{
			string sprite = card.Find("_image").GetComponent<Image>().sprite.name;
			// Card text is a sign then a number, such as "+30", so Substring(1) keeps the amount.
			int n = int.Parse(Text(card, "_text").Substring(1));
			if (sprite == "coins")
				coins += n;
			else if (sprite == "lifes")
				lives += n;
			else if (sprite == "charm_paw_large")
				Assert.Equal(n, PlayerPrefs.GetInt("CharmDupes_CharmPaw"));
			else
				boosts[Enum.Parse<BoostType>(sprite)] = n;
		}
		Assert.Equal(coins, InitScript.Coins);
		Assert.Equal(Math.Min(lives, 5), InitScript.Lifes);
		foreach (BoostType b in Enum.GetValues<BoostType>())
			Assert.Equal(boosts.GetValueOrDefault(b), InitScript.Instance.GetBoost(b));
		// The first charm duplicate also starts the tutorial and marks the dupes FTUE as done.
		Assert.True(Menus.IsOpen<MenuTutorial>());
		Assert.True(GameData.HasDoneDupesCharmsFTUE());
	}

	[Theory]
	[InlineData(1, 0, false)]
	[InlineData(4, 0, true)]
	[InlineData(4, 6, false)]
	public void StarChest_RollsFollowRarityWithoutRepeatsAndFallBackWithoutCharm(int level, int pawDupes, bool charmLast)
	{
		// For 200 seeds the first card's pool follows the first random value: 0.9 or above is
		// epic, 0.65 or above rare, else common, so 0.7 picks rare. Names never repeat, and the
		// third card is a charm only at level 4 with CharmPaw below 6 dupes.
		Level(level);
		PlayerPrefs.SetInt("CharmDupes_CharmPaw", pawDupes);
		Loot[][] pools = new[] { "_commonPool", "_rarePool", "_epicPool" }.Select(n => Get<Loot[]>(Loot, n)).ToArray();
		for (int seed = 0; seed < 200; seed++)
		{
			Random.InitState(seed);
			float r = Random.value;
			Random.InitState(seed);
			Loot[] loots = Loot.GetRewardsFromPool(3);
			Assert.Contains(loots[0], pools[r >= 0.9f ? 2 : r >= 0.65f ? 1 : 0]);
			Assert.Equal(3, loots.Select(l => l.GetName()).Distinct().Count());
			Assert.Equal(charmLast, loots[2] is CharmLoot);
		}
	}

	[Fact]
	public void StarChest_CharmDuplicateCountFollowsThresholds()
	{
		Level(4);
		for (int seed = 0; seed < 50; seed++)
		{
			Random.InitState(seed);
			float r = Random.value;
			Random.InitState(seed);
			// A first value of 0.65 or less gives one duplicate, anything above gives two.
			Assert.Equal(r <= 0.65f ? 1 : 2, Loot.GetRewardsFromPool(1)[0].Count);
		}
	}

	[Theory]
	[InlineData(0, 1, 0f, 0.5f, false)]
	[InlineData(1, 2, 0.5f, 0.25f, true)]
	[InlineData(5, 2, 0.75f, 1f, true)]
	public void CharmLoot_FillValuesAcrossALevelUp(int dupes, int count, float previous, float current, bool levelUp)
	{
		// The callback gets the previous and current fill: 0 dupes plus 1 goes from 0 to 0.5, 1
		// plus 2 levels up and restarts at 0.25, and 5 plus 2 levels up to a full 1; only a
		// level-up queues MenuCharmsUpgrade.
		PlayerPrefs.SetInt("CharmDupes_CharmPaw", dupes);
		float[] fill = null;
		bool up = false;
		new CharmLoot { InnerCharm = Charm("CharmPaw"), Count = count, OnObtain = (p, c, l) => { fill = new[] { p, c }; up = l; } }.Obtain();
		Assert.Equal(new[] { previous, current }, fill);
		Assert.Equal(levelUp, up);
		Menus.GetMenu<MenuCharmsUpgrade>().QueueMenuIfCharmsQueued();
		Engine.Step();
		Assert.Equal(levelUp, Menus.IsOpen<MenuCharmsUpgrade>());
	}

	[Fact]
	public void DupesReward_GivesThreeDuplicatesThenShowsTheLevelUp()
	{
		Level(4);
		Menus.StackMenu<MenuCharmsDupesReward>();
		Engine.Step();
		// The first opening is closed after one frame; since the second leaves exactly 3 dupes,
		// the early close granted nothing.
		Menus.CloseMenu(Menus.GetMenu<MenuCharmsDupesReward>());
		Assert.False(Menus.IsOpen<MenuCharmsDupesReward>());
		Menus.StackMenu<MenuCharmsDupesReward>();
		Engine.Run(5);
		Assert.Equal(3, Cards("MenuCharmsDupesReward/_cardParent").Count(c => c.GetComponent<StarChestCardCharm>() != null));
		Assert.Equal(3, PlayerPrefs.GetInt("CharmDupes_CharmPaw"));
		Menus.CloseMenu(Menus.GetMenu<MenuCharmsDupesReward>());
		Engine.Step();
		Assert.True(Menus.IsOpen<MenuCharmsUpgrade>());
		// Three dupes light the first peg on the upgrade card.
		Assert.Equal("LevelPegGlowing", Engine.Find("Rewards/Menus/MenuCharmsUpgrade/Card/Pegs/1").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void DupesReward_WithNoEligibleCharmGivesOneOfAPoolEntryAndLeavesThePool()
	{
		Level(1);
		Loot[] pool = new[] { "_commonPool", "_rarePool", "_epicPool" }.SelectMany(n => Get<Loot[]>(Loot, n)).ToArray();
		int[] counts = pool.Select(l => l.Count).ToArray();
		// At level 1 no charm qualifies, so each of the 3 rewards is a count-1 non-charm, and
		// every pool entry's count afterwards must match the count read before.
		Assert.All(Loot.GetDupesReward(3), l => Assert.Equal((1, false), (l.Count, l is CharmLoot)));
		Assert.Equal(counts, pool.Select(l => l.Count));
	}

	static void OpenGenericChest(bool onlyShowChest, params RewardStack[] rewards)
	{
		GenericChest chest = Menus.GetMenu<GenericChest>();
		chest.OnlyShowChest = onlyShowChest;
		chest.SetRewards(rewards);
		Menus.StackMenu(chest);
		// 1.1 seconds lets the chest open before the claim, and 6 seconds lets the cards deal and
		// grant.
		Engine.Run(1.1f);
		Engine.Send("Rewards/Menus/GenericChest", "ClickClaimButtonOrOverlay");
		Engine.Run(6);
	}

	[Fact]
	public void GenericChest_GrantsEachCardAndTheWatchedAdBonus()
	{
		Level(3);
		InitScript.Instance.SpendLife(3);
		// Three lives spent leaves 2 and the refill brings 5; a fourth card, the video ad card, is
		// added after these three.
		OpenGenericChest(false, RewardStack.MakeCoins(30), RewardStack.MakeRestoreLives(), RewardStack.MakeInfiniteLives(60));
		Transform[] cards = Cards("GenericChest/m_cardsRoot");
		Assert.Equal(new[] { "+30", "Refill", "<size=20></size>+60<size=20> mins</size>" }, cards.Take(3).Select(c => Text(c, "m_text")));
		// Card 4 mirrors card 1 in x, and cards 2 and 3 share a height, both to 3 decimal places.
		Assert.Equal(-cards[0].localPosition.x, cards[3].localPosition.x, 3);
		Assert.Equal(cards[1].localPosition.y, cards[2].localPosition.y, 3);
		Assert.Equal(30, InitScript.Coins);
		Assert.Equal(5, InitScript.Lifes);
		Assert.True(InitScript.Instance.HasInfiniteLives());
		// Watching the ad turns its card into +1 and grants one booster.
		Engine.Send("Rewards/Menus/GenericChest/m_cardsRoot/VideoAdCard(Clone)", "OpenVideoAd");
		Engine.Run(8);
		Assert.Equal("+1", Text(cards[3], "m_text"));
		Assert.Equal(1, Enum.GetValues<BoostType>().Sum(InitScript.Instance.GetBoost));
		Tap();
		Assert.False(Menus.IsOpen<GenericChest>());

		AdsManager.Instance.ShowAds(RewardedAdsType.GetRandomBooster);
		// An ad shown before the next chest leaves its grants unchanged: 30 plus 5 and 6 makes 41.
		OpenGenericChest(false, RewardStack.MakeCoins(5), RewardStack.MakeCoins(6));
		Assert.Equal(41, InitScript.Coins);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GenericChest_AdCardLastAndFriendsWindowUnlessOnlyShowChest(bool onlyShowChest)
	{
		// Skin 2 with OnlyShowChest shows bottom2 and the foreground, with no ad card and no
		// friends window after the tap; skin 0 without it adds the ad card last and opens
		// PlayWithFriendsWindow.
		Menus.GetMenu<GenericChest>().SetSkin(onlyShowChest ? 2 : 0);
		OpenGenericChest(onlyShowChest, RewardStack.MakeCoins(1), RewardStack.MakeCoins(2));
		ChestCard[] cards = Cards("GenericChest/m_cardsRoot").Select(c => c.GetComponent<ChestCard>()).ToArray();
		Assert.Equal(onlyShowChest ? 2 : 3, cards.Length);
		Assert.Equal(onlyShowChest ? 0 : 1, cards.Count(c => c is VideoAdCard));
		Assert.Equal(!onlyShowChest, cards.Last() is VideoAdCard);
		Image bottom = Engine.Find("Rewards/Menus/GenericChest/m_chestBottom").GetComponent<Image>();
		Assert.Equal((onlyShowChest ? "bottom2" : "bottom0", onlyShowChest), (bottom.sprite.name, Engine.Find("Rewards/Menus/GenericChest/m_foreground").GetComponent<Image>().enabled));
		Tap();
		Engine.Step();
		Assert.Equal(!onlyShowChest, Menus.IsOpen<PlayWithFriendsWindow>());
	}

	[Fact]
	public void Rewarder_DealsAFanAfterTheClaimAndGrantsEachReward()
	{
		Mailbox box = Menus.GetMenu<Mailbox>();
		box.SetRewards(false, RewardStack.MakeCoins(5), RewardStack.MakePowBoost(BoostType.Mouse, 2), RewardStack.MakeCoins(7));
		Menus.StackMenu(box);
		Engine.Run(1);
		// No cards exist before the claim; ClaimButton deals the fan over the next four seconds.
		Assert.Equal(0, box.GetCardsRoot().childCount);
		box.ClaimButton();
		Engine.Run(4);
		Transform[] cards = box.GetCardsRoot().Cast<Transform>().ToArray();
		Assert.Equal(new[] { "+5", "+2", "+7" }, cards.Select(c => Text(c, "m_text")));
		Assert.Equal(-cards[0].localPosition.x, cards[2].localPosition.x, 3);
		// Outer cards mirror each other in x, and the middle card sits 3 units up.
		Assert.Equal(3, cards[1].localPosition.y, 3);
		Assert.Equal(12, InitScript.Coins);
		Assert.Equal(2, InitScript.Instance.GetBoost(BoostType.Mouse));

		Menus.CloseMenu(box);
		// Reopening with new rewards deals and grants nothing without a claim: the root stays
		// empty and coins stay at 12.
		box.SetRewards(false, RewardStack.MakeCoins(1));
		Menus.StackMenu(box);
		Engine.Run(4);
		Assert.Equal((0, 12), (box.GetCardsRoot().childCount, InitScript.Coins));
	}

	[Theory]
	[InlineData(3, "1,0,1")]
	[InlineData(4, "1,0,0,1")]
	public void Rewarder_SortingOrderIsLowestInTheMiddle(int cards, string order)
	{
		// GetSortingOrder is private and static, so reflection calls it; outer cards get 1 and
		// inner cards 0, so 4 cards give 1,0,0,1.
		Assert.Equal(order, string.Join(",", (int[])typeof(Rewarder).GetMethod("GetSortingOrder", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { cards })));
	}

	[Fact]
	public void VisualReward_ShowsTheIconAndAmount()
	{
		var v = new GameObject("Reward").AddComponent<VisualReward>();
		// Sprite fields get a sprite named after the field and other fields a new object carrying
		// the field's type, so an icon's sprite name reads back as the field that Init picked.
		foreach (FieldInfo f in typeof(VisualReward).GetFields(Fields | BindingFlags.DeclaredOnly))
			f.SetValue(v, f.FieldType == typeof(Sprite) ? new Sprite { name = f.Name } : new GameObject(f.Name).AddComponent(f.FieldType));
		Text amount = Get<Text>(v, "amount");
		Image icon = Get<Image>(v, "icon");
		v.Init(RewardStack.MakeCoins(3));
		Assert.Equal(("x3", "coin"), (amount.text, icon.sprite.name));
		v.Init(RewardStack.MakeInfiniteLives(60));
		// 60 minutes of infinite lives display as 1h.
		Assert.Equal(("1h", "heart"), (amount.text, icon.sprite.name));
		v.Init(RewardStack.MakePremiumCat(PremiumCat.Welcome));
		Assert.Equal(("x1", "welcomePackageCat"), (amount.text, icon.sprite.name));
	}

	[Theory]
	[InlineData(1, RewardStack.RewardType.Coins, 10)]
	[InlineData(3, RewardStack.RewardType.RandomBooster, 2)]
	public void RewardStack_RandomBoosterBecomesTenCoinsWhenNoneIsAvailable(int level, RewardStack.RewardType type, int amount)
	{
		Level(level);
		// MakeGeneric(4, 2, 0) gives 2 random boosters at level 3; at level 1, with no booster
		// available, it gives 10 coins instead.
		RewardStack reward = RewardStack.MakeGeneric(4, 2, 0);
		Assert.Equal((type, amount), (reward.Type, reward.Amount));
	}

	[Fact]
	public void CatUnlocked_ClaimCallsBackAtTheEndOfTheFrame()
	{
		GameObject go = Engine.Find("Rewards/Menus/CatUnlocked");
		go.SetActive(true);
		int calls = 0;
		go.GetComponent<CatUnlockedBehaviour>().SetCallback(() => calls++);
		// The click is handled at once, but the callback waits for the end of the frame, so it has
		// not run until the Step.
		Assert.True(Engine.Click("Rewards/Menus/CatUnlocked/ClaimButton"));
		Assert.Equal(0, calls);
		Engine.Step();
		Assert.Equal(1, calls);
	}

	static CharmCarouselBehaviour Carousel(int level)
	{
		// Re-enabling the carousel rebuilds it for the level set just before; expanding the HUD
		// and running half a second lets it settle.
		Level(level);
		GameObject go = Engine.Find("Rewards/HudCharm/Carousel");
		go.SetActive(false);
		go.SetActive(true);
		Engine.Find("Rewards/HudCharm").GetComponent<HudCharmBehaviour>().ExpandOrCollapse(true);
		Engine.Run(0.5f);
		return go.GetComponent<CharmCarouselBehaviour>();
	}

	[Fact]
	public void CharmCarousel_ShowsUnlockedCharmsAndEquipsTheFocusedOne()
	{
		PlayerPrefs.SetInt("CharmDupes_CharmPaw", 2);
		CharmCarouselBehaviour carousel = Carousel(6);
		// At level 6 two charms are unlocked and focus starts on CharmScoop; moving next focuses
		// and equips CharmPaw, which is centred at full scale and drawn last as the final child,
		// and its two dupes light two of three pegs.
		Assert.Equal(2, carousel.CardsCount);
		Assert.Equal("CharmScoop", carousel.Focused.GetName());
		carousel.MoveToNext();
		Engine.Run(1);
		Assert.Equal("CharmPaw", carousel.Focused.GetName());
		Assert.Equal("CharmPaw", Get<CharmManager>(carousel, "i_charmsMgr").Equipped.GetName());
		Transform card = carousel.transform.Find("CharmPaw");
		Assert.Equal((0f, 1f, card), (card.localPosition.x, card.localScale.x, carousel.transform.GetChild(carousel.transform.childCount - 1)));
		Assert.Equal("LevelPegOn,LevelPegOn,LevelPegOff", string.Join(",", Enumerable.Range(0, 3).Select(i => card.Find("Pegs/" + i).GetComponent<Image>().sprite.name)));
	}

	[Theory]
	[InlineData(540, 0.1f, 0, "CharmScoop")]
	[InlineData(100, 0.1f, 0, "CharmPaw")]
	[InlineData(980, 0.1f, 0, "CharmScoop")]
	[InlineData(540, 0.5f, 0, "CharmLaser")]
	[InlineData(540, 0.1f, -100, "CharmLaser")]
	[InlineData(540, 0.1f, 200, "CharmPaw")]
	public void CharmCarousel_TapMovesAndWrapsWhileADragSnaps(float x, float hold, float drag, string focused)
	{
		CharmCarouselBehaviour carousel = Carousel(10);
		// Drag rows pass the same event to OnDrag with its x delta; the expected focus for each
		// row of x, hold and drag is in the inline data.
		var e = new PointerEventData { position = new Vector2(x, 960), delta = new Vector2(drag, 0) };
		carousel.OnPointerDown(e);
		if (drag != 0)
			carousel.OnDrag(e);
		Engine.Run(hold);
		carousel.OnPointerUp(e);
		Engine.Run(1.5f);
		Assert.Equal(focused, carousel.Focused.GetName());
	}
}
