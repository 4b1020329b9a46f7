/*
 * Drives the game's menu and map flow end to end through the Engine test host. Each test starts
 * from the fresh launch that GameTest performs. It then sets player state through InitScript,
 * GameData, PlayerPrefs and the LevelManager, steps or runs frames, and checks which menus are
 * open, UI text and the resulting game state. Order matters throughout: zero remaining moves or a
 * GameOver state only opens its menu after the next Engine.Step, while a menu's reaction to a Send
 * is asserted before any further frame.
 */
using System;
using System.Linq;
using System.Reflection;
using OBTETEC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
	/// <summary>
	/// Hierarchy paths: M prefixes every flow menu, PF and MP are the pre-lose offer and level
	/// start menus, and Map is completed with a level number, so Map + "1/Paw" reaches the first
	/// level's button.
	/// </summary>
	const string M = "Flow/Menus/", PF = M + "PreFailed", MP = M + "MenuPlay", Map = "Flow/Map/Levels/Level";
	static MenuManager Menus => MenuManager.Instance;
	static LevelManager Levels => LevelManager.Instance;

	/// <summary>
	/// Walks up the type chain until some class declares the field, because GetField on a derived
	/// type does not return a base class's private field; a name no class in the chain declares
	/// ends with t null and a NullReferenceException.
	/// </summary>
	static void Set(object o, string name, object value)
	{
		Type t = o.GetType();
		while (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
			t = t.BaseType;
		t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
	}

	/// <summary>
	/// Every call looks the path up again through Engine.Find, so each read reflects the current
	/// frame rather than an object captured earlier.
	/// </summary>
	static string Text(string path) => Engine.Find(path).GetComponent<Text>().text;
	static bool Active(string path) => Engine.Find(path).activeInHierarchy;
	static string SpriteOf(string path) => Engine.Find(path).GetComponent<Image>().sprite.name;

	/// <summary>
	/// The level and type go into GameData first because LoadLevel receives only the mode; the type
	/// "Memory" picks Memory mode and any other string Default.
	/// </summary>
	static void Load(int level, string type)
	{
		GameData.SetOpenLevel(level, type);
		Levels.LoadLevel(type == "Memory" ? LevelManager.Mode.Memory : LevelManager.Mode.Default, null, null);
	}

	// Runs the level out of moves: the pre-lose offer opens on the next frame.
	static void RunOutOfMoves(int streak = 0)
	{
		Load(1, "Levels");
		// The streak picks which price and power-up tier the offer shows, as the clamping theory
		// below checks.
		Levels.LoseStreak = streak;
		Levels.RemainingMoves = 0;
		Engine.Step();
	}

	/// <summary>
	/// Five is the full stock of lives in these tests, so this leaves none; elsewhere SpendLife(5 -
	/// lives) leaves exactly lives.
	/// </summary>
	static void NoLives() => InitScript.Instance.SpendLife(5);

	[Fact]
	public void PreFailed_BuysFiveMovesForCoins_GiveUpEndsTheGame()
	{
		// 100 coins cover the 25-coin streak-0 price, leaving 75; the purchase also gives five
		// moves, raises the streak from 0 to 1 and resumes Playing.
		InitScript.Instance.AddCoins(ItemSource.none, 100);
		RunOutOfMoves();
		Assert.True(Menus.IsOpen<PreFailed>());
		Assert.Equal("25", Text(PF + "/Buy/Price"));
		Engine.Send(PF, "BuyExtraMoves");
		Assert.False(Menus.IsOpen<PreFailed>());
		Assert.Equal((75, 5, 1, GameState.Playing), (InitScript.Coins, Levels.RemainingMoves, Levels.LoseStreak, GameLoop.State));

		// Running out again in the same level now happens at streak 1, so the offer shows
		// power-ups, which it did not at streak 0.
		Levels.RemainingMoves = 0;
		Engine.Step();
		Assert.True(Active(PF + "/PowerUps"));
		Engine.Send(PF, "GiveUp");
		Assert.Equal(GameState.GameOver, GameLoop.State);
		// Giving up spends nothing: coins stay at 75.
		Assert.Equal(75, InitScript.Coins);

		// GameOver reopens MenuPlay on the next frame; closing it returns to the map so another
		// level can load.
		Engine.Step();
		Menus.GetMenu<MenuPlay>().OnCloseButtonOrOverlayClicked();
		// With no lives and streak 1, the infinite-life offer takes the place of the power-ups.
		NoLives();
		RunOutOfMoves(1);
		Assert.Equal((true, false), (Active(PF + "/InfiniteLife"), Active(PF + "/PowerUps")));

		Engine.Send(PF, "GiveUp");
		Engine.Step();
		Menus.GetMenu<MenuPlay>().OnCloseButtonOrOverlayClicked();
		// Restoring lives removes the no-lives condition, so the same streak shows power-ups
		// again.
		InitScript.Instance.RestoreLifes(ItemSource.none);
		RunOutOfMoves(1);
		Assert.Equal((false, true), (Active(PF + "/InfiniteLife"), Active(PF + "/PowerUps")));
	}

	[Theory]
	[InlineData(0, "25", 0)]
	[InlineData(2, "50", 2)]
	[InlineData(9, "70", 3)]
	public void PreFailed_StreakIndexIsClampedToTheLastReward(int streak, string price, int powerUps)
	{
		// Rows trace the tier lookup: streak 0 gives 25 coins and no power-ups, streak 2 gives 50
		// and two, and streak 9 lies past the last tier, so it uses that tier's 70 and three.
		RunOutOfMoves(streak);
		Assert.Equal(price, Text(PF + "/Buy/Price"));
		Assert.Equal(powerUps > 0, Active(PF + "/PowerUps"));
		// Counts children that are active themselves, since the container's activeInHierarchy
		// alone cannot tell two power-ups from three.
		Assert.Equal(powerUps, Engine.Find(PF + "/PowerUps").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
	}

	[Theory]
	[InlineData(5, false, 1)]
	[InlineData(1, false, 5)]
	[InlineData(0, true, 5)]
	[InlineData(0, false, 3)]
	public void PreFailed_InfiniteLifeOfferNeedsNoLivesNoneInfiniteAndFourHours(int lives, bool infinite, int hoursAgo)
	{
		// Starting from five lives, spending 5 - lives leaves exactly lives.
		InitScript.Instance.SpendLife(5 - lives);
		if (infinite)
			InitScript.Instance.SetInfiniteLivesEndTime(ItemSource.none, 10);
		// Moves the last grant time back by hoursAgo; the offer needs four hours or more, so 3
		// fails and 5 passes.
		GameData.SetLastTimeInfiniteLivesAsPowerUpWasGiven(DateTime.Now.AddHours(-hoursAgo));
		RunOutOfMoves(3);
		// Every row breaks at least one condition, so all of them expect no offer and the streak-3
		// price of 70; the positive case is in the price test below.
		bool offered = lives == 0 && !infinite && hoursAgo >= 4;
		Assert.Equal(offered, Active(PF + "/InfiniteLife"));
		Assert.Equal(offered ? "25" : "70", Text(PF + "/Buy/Price"));
	}

	[Theory]
	[InlineData(true, 5)]
	[InlineData(false, 30)]
	public void PreFailed_PriceFollowsTheOfferAndShortCoinsOpenTheShop(bool offer, int coinsLeft)
	{
		InitScript.Instance.AddCoins(ItemSource.none, 30);
		NoLives();
		// With lives at zero, -5 hours passes the four-hour gap and -1 fails it, which turns the
		// offer on or off.
		GameData.SetLastTimeInfiniteLivesAsPowerUpWasGiven(DateTime.Now.AddHours(offer ? -5 : -1));
		RunOutOfMoves(3);
		// With the offer the price is 25, so 30 coins leave 5 and infinite lives are granted;
		// without it the streak-3 price of 70 is too high, coins stay 30, PreFailed stays open and
		// ShopMenu opens within a second.
		Engine.Send(PF, "BuyExtraMoves");
		Assert.Equal(coinsLeft, InitScript.Coins);
		Assert.Equal(offer, InitScript.Instance.HasInfiniteLives());
		Assert.Equal(!offer, Menus.IsOpen<PreFailed>());
		Engine.Run(1f);
		Assert.Equal(!offer, Menus.IsOpen<ShopMenu>());
	}

	[Fact]
	public void MenuPlay_OpensFromTheMapAndPlaysTheLevel()
	{
		// Click reports whether the button took the click; level 1 accepts it, while level 2 does
		// not, as the map test checks.
		Assert.True(Engine.Click(Map + "1/Paw"));
		Assert.Equal("Level 1", Text(MP + "/Image/Level"));
		Assert.Equal("20 moves: 10 Red, 1 Bubble, 1 Bowl", Text(MP + "/Image/Objectives"));
		Assert.Equal("0", Text(MP + "/Image/Boosts/Boost1/m_Count"));
		Engine.Send(MP, "Play");
		Engine.Run(1.5f);
		// Starting the level spends one of five lives, leaving four, and 1.5 seconds of frames is
		// enough for the board to load.
		Assert.Equal((4, GameState.Playing), (InitScript.Lifes, GameLoop.State));
		Assert.NotNull(Levels.Board);
	}

	[Theory]
	[InlineData(5, false, 4)]
	[InlineData(5, true, 5)]
	[InlineData(0, false, 0)]
	public void MenuPlay_SpendsALifeUnlessInfinite_NoLifeOpensTheLifeShop(int lives, bool infinite, int livesLeft)
	{
		// Rows: a full stock loses one life, infinite lives keep all five, and zero lives loads no
		// board and opens ShopMenu instead.
		InitScript.Instance.SpendLife(5 - lives);
		if (infinite)
			InitScript.Instance.SetInfiniteLivesEndTime(ItemSource.none, 10);
		Engine.Click(Map + "1/Paw");
		Engine.Send(MP, "Play");
		Engine.Run(1.5f);
		Assert.Equal(livesLeft, InitScript.Lifes);
		Assert.Equal(lives > 0, Levels.Board != null);
		Assert.Equal(lives == 0, Menus.IsOpen<ShopMenu>());
	}

	[Fact]
	public void GameOver_ReopensMenuPlay_ClosingGoesBackToTheMap()
	{
		RunOutOfMoves();
		Engine.Send(PF, "GiveUp");
		// MenuPlay reappears one frame after GameOver for a retry; closing it goes to Map and
		// drops the board.
		Engine.Step();
		Assert.True(Menus.IsOpen<MenuPlay>());
		Menus.GetMenu<MenuPlay>().OnCloseButtonOrOverlayClicked();
		Assert.Equal(GameState.Map, GameLoop.State);
		Assert.Null(Levels.Board);
	}

	[Fact]
	public void Pause_ResumesOrReturnsToTheMap()
	{
		Load(2, "Levels");
		Menus.GetMenu<MenuPause>().OnPause();
		Assert.Equal("Level 2", Text(M + "MenuPause/Level"));
		Engine.Send(M + "MenuPause", "ResumeGame");
		Assert.Equal(GameState.Playing, GameLoop.State);
		Menus.GetMenu<MenuPause>().OnPause();
		Engine.Send(M + "MenuPause", "ReturnToMap");
		Assert.Equal(GameState.Map, GameLoop.State);
		Assert.Null(Levels.Board);

		MenuPauseChallenge pause = Menus.GetMenu<MenuPauseChallenge>();
		// ChallengeLevel(2, 2) makes the title read "Challenge 2" instead of a level number.
		pause.ChallengeLevel = new ChallengeLevel(2, 2);
		pause.OnPause();
		Assert.Equal("Challenge 2", Text(M + "MenuPauseChallenge/Level"));
	}

	[Fact]
	public void ChallengeMenus_InfoPlayFailAndOneAdRetry()
	{
		const string Info = M + "MenuInfoChallenge/", Play = M + "MenuPlayChallenge", Failed = M + "MenuFailedChallenge";
		Menus.StackMenu<MenuInfoChallenge>();
		Assert.Equal(new[] { "Beat 2 levels in a row", "30 mins", "100 coins", "3 boosters" },
			new[] { "m_description", "m_infiniteLivesCount", "m_coinsCount", "m_powerupsCount" }.Select(p => Text(Info + p)));
		// The timer may not yet have ticked when read, so either 72:00:00 or a value within the
		// first minute below it is accepted.
		Assert.Matches(@"^(71:59:\d\d|72:00:00)$", Text(Info + "m_timer/m_Text"));
		// Info ends with a slash for child paths; Send needs the menu's own path, so the slash is
		// trimmed.
		Engine.Send(Info.TrimEnd('/'), "OpenChallengeMap");
		// A fresh challenge is at 0 of 2 wins, so two are still to go.
		Assert.Equal(("2 to go", "0/2"), (Text(Play + "/Image/Level"), Text(Play + "/m_Progress")));
		Engine.Send(Play, "Play");
		Engine.Run(1.5f);
		Assert.Equal((1, "Challenge", GameState.Playing), (GameData.GetOpenLevel(), GameData.GetOpenLevelType(), GameLoop.State));

		Levels.RemainingMoves = 0;
		Engine.Step();
		// The challenge offer starts at the same 25-coin price as the streak-0 level offer.
		Assert.Equal("25", Text(M + "PreFailedChallenge/Buy/Price"));
		Engine.Send(M + "PreFailedChallenge", "GiveUp");
		Engine.Step();
		Assert.Equal(("Challenge 1", true, true), (Text(Failed + "/m_Level"), Active(Failed + "/m_RestartButton"), Active(Failed + "/m_Failed")));
		// After six seconds for the ad, seed 1 is recorded and MenuPlayChallenge is open again for
		// a retry while the state remains GameOver.
		Engine.Send(Failed, "WatchAds");
		Engine.Run(6f);
		Assert.Equal(1, GameData.GetLastWatchedVideoCtcSeed());
		Assert.True(Menus.IsOpen<MenuPlayChallenge>());
		Assert.Equal(GameState.GameOver, GameLoop.State);

		Engine.Send(Play, "Play");
		Engine.Run(1.5f);
		// A second failure in the same challenge hides the restart button, so the ad retry is
		// offered once.
		GameLoop.State = GameState.GameOver;
		Engine.Step();
		Assert.False(Active(Failed + "/m_RestartButton"));
		Engine.Send(Failed, "OnCloseButtonOrOverlayClicked");
		Assert.Equal(GameState.Map, GameLoop.State);

		Menus.StackMenu<MenuInfoChallenge>();
		// Closing the info menu must not open the challenge play menu behind it.
		Engine.Send(Info.TrimEnd('/'), "OnCloseButtonOrOverlayClicked");
		Assert.False(Menus.IsOpen<MenuPlayChallenge>());
	}

	[Fact]
	public void Challenge_WinsAdvanceAndTheLastGivesTheRewards()
	{
		// Two wins complete the challenge; the rewards match the info menu: 100 coins, infinite
		// lives and 3 boosters summed over every BoostType.
		UnityEngine.Object.FindObjectOfType<ChallengeManager>().Open();
		for (int i = 0; i < 2; i++)
		{
			Engine.Send(M + "MenuPlayChallenge", "Play");
			Engine.Run(1.5f);
			GameLoop.State = GameState.Win;
			Engine.Step();
		}
		Assert.Equal(100, InitScript.Coins);
		Assert.True(InitScript.Instance.HasInfiniteLives());
		Assert.Equal(3, Enum.GetValues<BoostType>().Sum(b => InitScript.Instance.GetBoost(b)));
	}

	[Fact]
	public void MemoryModeFail_ShowsChecksByStarGoal_RetryReloads()
	{
		const string F = M + "MenuFailedMemoryMode";
		Load(2, "Memory");
		GameLoop.State = GameState.GameOver;
		Engine.Step();
		Assert.Equal("Level 2", Text(F + "/m_Level"));
		// Goals come as check and cross pairs, each showing exactly one of its pair: checks for
		// goals 1 and 2, and a cross for goal 3.
		Assert.Equal(new[] { true, true, false, false, false, true },
			new[] { "Check1", "Check2", "Check3", "Cross1", "Cross2", "Cross3" }.Select(n => Engine.Find(F + "/Goals/" + n).GetComponent<Image>().enabled));
		// Retry keeps GameOver and Memory mode and opens MenuPlayMemoryMode one frame later;
		// closing that menu returns to Map.
		Engine.Send(F, "RetryLevel");
		Engine.Step();
		Assert.True(Menus.IsOpen<MenuPlayMemoryMode>());
		Assert.Equal((GameState.GameOver, LevelManager.Mode.Memory), (GameLoop.State, Levels.CurrentMode));
		Menus.GetMenu<MenuPlayMemoryMode>().OnCloseButtonOrOverlayClicked();
		Assert.Equal(GameState.Map, GameLoop.State);

		// Second round: closing the failed menu directly goes to Map without opening the memory
		// play menu.
		Load(2, "Memory");
		GameLoop.State = GameState.GameOver;
		Engine.Step();
		Engine.Send(F, "OnCloseButtonOrOverlayClicked");
		Engine.Step();
		Assert.Equal((GameState.Map, false), (GameLoop.State, Menus.IsOpen<MenuPlayMemoryMode>()));
	}

	[Theory]
	[InlineData("GoRate")]
	[InlineData("Never")]
	public void Rate_QueuedAfterAGoldLevel_AnswerIsStored(string answer)
	{
		GameData.SetOpenLevel(7, "Levels");
		// Level 7 of type Levels with three passes queues the window for the next frame; either
		// answer marks the game rated, resets the counter and closes the window.
		GameLoop.PassLevelCounter = 3;
		Menus.GetMenu<RateWindow>().OnWin();
		Engine.Step();
		Assert.True(Menus.IsOpen<RateWindow>());
		Engine.Send(M + "RateWindow", answer);
		Assert.Equal((true, 0, false), (GameData.AlreadyRated(), GameLoop.PassLevelCounter, Menus.IsOpen<RateWindow>()));
	}

	[Theory]
	[InlineData(7, "Levels", false, true)]
	[InlineData(8, "Levels", false, false)]
	[InlineData(7, "Memory", false, false)]
	[InlineData(7, "Levels", true, false)]
	public void Rate_Rule(int open, string type, bool rated, bool queued)
	{
		// Only level 7 in Levels mode while not yet rated queues the window; level 8, the Memory
		// type or an earlier rating each block it.
		GameData.SetRated(rated);
		GameData.SetOpenLevel(open, type);
		Menus.GetMenu<RateWindow>().OnWin();
		Engine.Step();
		Assert.Equal(queued, Menus.IsOpen<RateWindow>());
	}

	[Fact]
	public void WhatsNew_ShownOncePerNewsId()
	{
		// Shown news is remembered, so the second call with the same news id opens nothing.
		Menus.GetMenu<WhatsNewMenu>().DisplayIfFreshNews();
		Engine.Step();
		Assert.Equal("New levels are here!", Text(M + "WhatsNewMenu/Text"));
		Menus.CloseMenu<WhatsNewMenu>();
		Menus.GetMenu<WhatsNewMenu>().DisplayIfFreshNews();
		Engine.Step();
		Assert.False(Menus.IsOpen<WhatsNewMenu>());
	}

	[Fact]
	public void Tutorial_PlacesItsMessageLiftsObjectsAndRestoresThem()
	{
		// own carries its own Canvas at order 5 on layer 3; bare has none, so the tutorial must
		// add one to lift it.
		RectTransform own = new GameObject("Own").AddComponent<RectTransform>(), bare = new GameObject("Bare").AddComponent<RectTransform>();
		Canvas canvas = own.gameObject.AddComponent<Canvas>();
		canvas.sortingOrder = 5;
		canvas.sortingLayerID = 3;
		MenuTutorial tutorial = Menus.GetMenu<MenuTutorial>();
		tutorial.Initialize("Tap the paw", 120f, true, own, null, bare);
		Menus.StackMenu(tutorial);
		Assert.Equal(("Tap the paw", 120f, true), (Text(M + "MenuTutorial/Message/Text"), Engine.Find(M + "MenuTutorial/Message").transform.localPosition.y, tutorial.HudCatInFrontOfOverlay));
		int layer = tutorial.GetComponent<Canvas>().sortingLayerID;
		// Both lifted canvases get overrideSorting, order 2 and the tutorial canvas's layer.
		foreach (Canvas c in new[] { canvas, bare.GetComponent<Canvas>() })
			Assert.Equal((true, 2, layer), (c.overrideSorting, c.sortingOrder, c.sortingLayerID));

		tutorial.OnCloseButtonOrOverlayClicked();
		Engine.Step();
		// Closing puts own's original sorting values back, removes the canvas added to bare and
		// clears the message text.
		Assert.Equal((false, 5, 3), (canvas.overrideSorting, canvas.sortingOrder, canvas.sortingLayerID));
		Assert.Null(bare.GetComponent<Canvas>());
		Assert.Equal("", Text(M + "MenuTutorial/Message/Text"));
	}

	[Fact]
	public void Map_ShowsLevelButtons_AClickOpensTheLevelStart()
	{
		// One button child per level in WorldData.
		Assert.Equal(InitScript.Instance.WorldData.LevelCount, Engine.Find("Flow/Map/Levels").transform.childCount);
		// At default progress, level 5 shows the gold locked sprite and level 8 the nostalgic one.
		Assert.Equal(("5", "GoldenLockedSprite", "NostalgicSprite"), (Text(Map + "5/Text"), SpriteOf(Map + "5/Paw"), SpriteOf(Map + "8/Paw")));
		Assert.False(Engine.Click(Map + "2/Paw"));
		Assert.True(Engine.Click(Map + "1/Paw"));
		Assert.True(Menus.IsOpen<MenuPlay>());
		Assert.Equal((1, "Levels"), (GameData.GetOpenLevel(), GameData.GetOpenLevelType()));
	}

	[Theory]
	[InlineData(1, false, false, "NormalLockedSprite")]
	[InlineData(2, false, false, "NormalSprite")]
	[InlineData(1, true, false, "GoldenLockedSprite")]
	[InlineData(2, true, false, "GoldenSprite")]
	[InlineData(1, true, true, "NostalgicSprite")]
	public void Map_SpriteByState(int unlocked, bool gold, bool memory, string sprite)
	{
		WorldData world = InitScript.Instance.WorldData;
		(world.GoldLevels, world.MemoryLevels) = (gold ? new[] { 2 } : new int[0], memory ? new[] { 2 } : new int[0]);
		PlayerPrefs.SetInt("LastUnlockedLevel", unlocked);
		// Entering Map state is what refreshes the buttons from these values here.
		GameLoop.State = GameState.Map;
		Assert.Equal(sprite, SpriteOf(Map + "2/Paw"));
	}

	[Fact]
	public void Map_StarCounts()
	{
		PlayerPrefs.SetInt("Stars1", 2);
		GameLoop.State = GameState.Map;
		// Stars1 = 2 lights exactly two of level 1's three stars.
		Assert.Equal(2, new[] { 1, 2, 3 }.Count(i => Active(Map + "1/Star" + i)));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Map_ScrollingOrTouchLockBlocksSelection(bool scroll)
	{
		// A 100-pixel drag with the button held counts as a scroll and hides the header; a locked
		// TouchLock blocks the click in the same way, and releasing the button brings the header
		// back in both cases.
		if (scroll)
		{
			Engine.Pointer(new Vector3(500, 500, 0));
			Engine.MouseDown();
			Engine.Step();
			Engine.Pointer(new Vector3(500, 600, 0));
			Engine.Step();
			Assert.False(Active("Flow/Map/Header"));
		}
		else
			TouchLockSingletonAdapter.Instance.TouchLock.IsLocked = true;
		Engine.Click(Map + "1/Paw");
		Assert.False(Menus.IsOpen<MenuPlay>());
		Engine.MouseUp();
		Engine.Step();
		Assert.True(Active("Flow/Map/Header"));
	}

	[Fact]
	public void InfiniteLives_ImageOnlyWhileInfinite()
	{
		Image image = Engine.Find("Flow/Map/InfiniteLives").GetComponent<Image>();
		Assert.False(image.enabled);
		InitScript.Instance.SetInfiniteLivesEndTime(ItemSource.none, 10);
		// Runs of just over a second let the periodic refresh fire; the deactivate and activate
		// pair then checks that the image still shows after the object is enabled again.
		Engine.Run(1.1f);
		Assert.True(image.enabled);
		image.gameObject.SetActive(false);
		image.gameObject.SetActive(true);
		Engine.Run(1.1f);
		Assert.True(image.enabled);
	}

	[Fact]
	public void SmallBehaviours_OnTheEnginesFrames()
	{
		Sprite a = new Sprite { name = "a" }, b = new Sprite { name = "b" };
		GameObject go = new GameObject("Small");
		Image image = go.AddComponent<Image>();
		AnimSprite anim = go.AddComponent<AnimSprite>();
		Set(anim, "m_renderer", image);
		anim.SetSprites(new[] { a, b });
		anim.SetIndex(1);
		// With two sprites, the out-of-range index 7 set after 1 must still leave b, index 1,
		// showing after the next frame.
		anim.SetIndex(7);
		ParticleSystem particles = new GameObject("Particles").AddComponent<ParticleSystem>();
		Set(go.AddComponent<Butterfly>(), "_particleSystem", particles);
		GameObject child = new GameObject("Child");
		child.transform.SetParent(go.transform);
		// The child's world position (1, 2) must stay put when its parent moves to (5, 5).
		child.transform.position = new Vector3(1, 2, 0);
		child.AddComponent<CompensatePosition>();
		// Moving from the origin to (0, 3) must turn FollowVelocity's forward to Vector3.up.
		FollowVelocity follow = new GameObject("Follow").AddComponent<FollowVelocity>();
		GameObject sorted = new GameObject("Sorted");
		// MeshSorting is created inactive and its fields are written before activation, so
		// enabling it applies layer Board and order 4.
		sorted.SetActive(false);
		MeshSorting sorting = sorted.AddComponent<MeshSorting>();
		Set(sorting, "m_renderer", sorted.AddComponent<SpriteRenderer>());
		Set(sorting, "m_sortingLayer", "Board");
		Set(sorting, "m_sortingOrder", 4);

		// Event "1" starts and shows the Butterfly's particles, and "0" stops and hides them.
		Engine.Send("Small", "OnAnimationEvent", "1");
		Assert.True(particles.isPlaying && particles.gameObject.activeSelf);
		go.transform.position = new Vector3(5, 5, 0);
		follow.transform.position = new Vector3(0, 3, 0);
		sorted.SetActive(true);
		Engine.Step();
		Assert.Equal(b, image.sprite);
		Assert.Equal(new Vector3(1, 2, 0), child.transform.position);
		Assert.True(follow.transform.forward == Vector3.up);
		SpriteRenderer r = sorted.GetComponent<SpriteRenderer>();
		Assert.Equal(("Board", 4), (r.sortingLayerName, r.sortingOrder));
		Engine.Send("Small", "OnAnimationEvent", "0");
		Assert.False(particles.isPlaying || particles.gameObject.activeSelf);
		GameObject glow = new GameObject("Glow");
		glow.transform.SetParent(follow.transform);
		glow.SetActive(false);
		// The named child is looked up under the target transform; deactivating the owner switches
		// that child off again.
		Set(go.AddComponent<EnableOnAnimationEvent>(), "_target", follow.transform);
		Engine.Send("Small", "Enable", "Glow");
		Assert.True(glow.activeSelf);
		go.SetActive(false);
		Assert.False(glow.activeSelf);

		SplineCurve curve = new SplineCurve();
		// Four control points give a segment running from the second point at t 0 to the third at
		// t 1.
		curve.ApplyPoints(Vector2.zero, new Vector2(1, 0), new Vector2(2, 1), new Vector2(3, 3));
		Assert.Equal((new Vector2(1, 0), new Vector2(2, 1)), (curve.GetPoint(0f), curve.GetPoint(1f)));
	}

	[Fact]
	public void Database_FindsByKey_LaterRepeatedKeyWins()
	{
		Sprite coins = new Sprite { name = "coins" }, lifes = new Sprite { name = "lifes" }, later = new Sprite { name = "later" };
		Database first = new Database(), second = new Database();
		// Within one Database a repeated key keeps the later entry; across databases the first one
		// holding the key wins, so Coins resolves to later from first and Lifes only from second.
		Set(first, "entries", new[] { new Entry("Coins", coins), new Entry("Coins", later) });
		Set(second, "entries", new[] { new Entry("Coins", lifes), new Entry("Lifes", lifes) });
		// The key lookup is built here from the entries array, so this must run after the
		// reflection writes.
		first.OnAfterDeserialize();
		second.OnAfterDeserialize();
		Assert.Equal(later, first.GetEntry(RewardSprites.Coins));
		Assert.Null(first.GetEntry(RewardSprites.Lifes));
		Assert.Equal(new UnityEngine.Object[] { later, lifes }, new[] { Database.Find(RewardSprites.Coins, new[] { first, second }), Database.Find(RewardSprites.Lifes, new[] { first, second }) });
	}
}
