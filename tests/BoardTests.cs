/*
 * Exercises the board through the game's own singletons: every test loads a level by number,
 * advances the simulated engine clock with Engine.Run so that timed steps can play out, and then
 * checks cells, blocks, drop weights and game states. Helpers reach cells by column and row,
 * rebuild one cell from a LevelSquare, and make many draws from the drop manager to show what a
 * pool can and cannot yield. Reflection reads private fields and calls the private FindIndex, so
 * renaming them breaks these tests at run time rather than at compile time. The tests share static
 * state, and the assembly-level setting keeps them from running in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBTETEC;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
	static LevelManager Levels => LevelManager.Instance;
	static Board Board => Levels.Board;
	static BlockSpace Cell(int col, int row) => Board.Grid[col, row];
	static ItemDropManager Drops => ItemDropManager.Instance;

	/// <summary>
	/// Advancing half a simulated second after the load lets anything the load schedules over time
	/// run before a test looks at the board.
	/// </summary>
	static void Load(int level)
	{
		Levels.LoadLevel(LevelManager.Mode.Default, level, null);
		Engine.Run(0.5f);
	}

	/// <summary>
	/// Empties the cell in two ways, by clearing its block and by dropping the reference, and then
	/// rebuilds it from a LevelSquare, the same route that level data takes.
	/// </summary>
	static void Put(int col, int row, BlockType type, BlockEffect effect = BlockEffect.None)
	{
		Cell(col, row).ClearFromBoard();
		Cell(col, row).Content = null;
		Cell(col, row).Init(new LevelSquare { BlockType = type, Effect = effect });
	}

	/// <summary>
	/// Each draw's out value is thrown away, so only the drawn types are compared.
	/// </summary>
	static List<BlockType> Draw(int col, int row, int count)
	{
		return Enumerable.Range(0, count).Select(i => Drops.GetItemFromWeightedList(col, row, out int p)).ToList();
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual);

	/// <summary>
	/// The field must be declared on the target's own runtime type, because this lookup does not
	/// return private fields inherited from base types, and the call then fails.
	/// </summary>
	static T Private<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

	/// <summary>
	/// The grid is indexed [column, row] and rows grow downward: Over of (2,3) is (2,2), UnderRight
	/// is (3,4), row 5 has nothing under it, and neighbours come back in the order over, right,
	/// under, left. The local point (1.7,-2.4) maps to column 2, row 3.
	/// </summary>
	[Fact]
	public void CellsGiveNeighboursOffsetsAndCoordinates()
	{
		Load(1);
		BlockSpace cell = Cell(2, 3);
		Assert.Same(Cell(1, 3), cell.Left);
		Assert.Same(Cell(2, 2), cell.Over);
		Assert.Same(Cell(3, 4), cell.UnderRight);
		Assert.Same(Cell(3, 5), cell.GetSpaceWithOffset(1, 2));
		Assert.Null(Cell(0, 0).GetSpaceWithOffset(-1, 0));
		Assert.Null(Cell(5, 5).Under);
		Assert.Null(Cell(0, 0).OverRight);
		Assert.Equal(new[] { Cell(2, 2), Cell(3, 3), Cell(2, 4), Cell(1, 3) }, cell.GetNeighboors());
		var coords = BlockSpace.LocalPosToBoardCoords(new Vector2(1.7f, -2.4f));
		Assert.Equal((2, 3), (coords.First, coords.Second));
		Assert.Equal(Levels.gameField.transform.TransformPoint(BlockSpace.BoardCoordsToLocalPos(2, 3)), cell.WorldPosition);
	}

	/// <summary>
	/// A lone red at (0,0) makes FindInNeighboors return false while the start cell still stays in
	/// the list, so the return value, not the list size, tells whether a group was found. A pumpkin
	/// effect stops a red block from counting toward the red goal.
	/// </summary>
	[Fact]
	public void GroupSearchFindsConnectedColourAndGoalsMatch()
	{
		Load(1);
		var group = new List<BlockSpace>();
		Assert.True(Cell(5, 5).FindInNeighboors(ref group, s => s.Content != null && s.Content.BlockType == BlockType.Blue));
		Assert.Equal(new[] { Cell(5, 4), Cell(4, 5), Cell(5, 5) }, group.OrderBy(s => s.Row).ThenBy(s => s.Column));
		var alone = new List<BlockSpace>();
		Assert.False(Cell(0, 0).FindInNeighboors(ref alone, s => s.Content != null && s.Content.BlockType == BlockType.Red));
		Assert.Single(alone);
		Assert.True(Cell(2, 3).ContentIsMatchingGoal(CollectGoal.Bowl));
		Assert.True(Cell(2, 3).ContentIsMatchingGoal(CollectGoal.Yellow));
		Assert.False(Cell(2, 3).ContentIsMatchingGoal(CollectGoal.Red));
		Put(0, 0, BlockType.Red, BlockEffect.Pumpkin1);
		Assert.False(Cell(0, 0).ContentIsMatchingGoal(CollectGoal.Red));
	}

	/// <summary>
	/// Level 1 gives 20 moves, a tier-3 yellow bowl at (2,3) whose secondary type is Yellow, a
	/// bubble over (2,2) that leaves that block's Effect at None, an empty ghost cell at (5,2), and
	/// a random red or blue block at (2,1).
	/// </summary>
	[Fact]
	public void LevelFilesLoadIntoBlocks()
	{
		Load(1);
		Assert.Equal(GameState.Playing, GameLoop.State);
		Assert.Equal(20, Levels.RemainingMoves);
		Assert.IsType<NormalBlock>(Cell(0, 0).Content);
		Assert.Equal(BlockType.Red, Cell(0, 0).Content.BlockType);
		var bowl = Assert.IsType<ColorBowl>(Cell(2, 3).Content);
		Assert.Equal((BlockType.Bowl_Yellow, 3, BlockType.Yellow), (bowl.BlockType, bowl.Tier, bowl.GetBlockSecondaryType()));
		Assert.True(Cell(2, 2).HasBubble());
		Assert.Equal(BlockEffect.None, Cell(2, 2).Content.Effect);
		Assert.Equal(BlockSpaceType.Ghost, Cell(5, 2).Type);
		Assert.Null(Cell(5, 2).Content);
		Assert.Contains(Cell(2, 1).Content.BlockType, new[] { BlockType.Red, BlockType.Blue });
		Assert.Contains("Bowl_Yellow x3", Engine.Screen());

		// In level 2 the card deck sits 0.41 right of, 0.41 below and 0.2 back in z from its cell,
		// and once the alarm is removed and the board settles, (4,0) is filled again.
		Load(2);
		Assert.Equal(5, Assert.IsType<Alarm>(Cell(4, 1).Content).Countdown);
		Block deck = Assert.IsType<CardDeck>(Cell(1, 1).Content);
		Near(Cell(1, 1).Position + new Vector3(0.41f, -0.41f, -0.2f), deck.transform.localPosition);
		Assert.True(Cell(1, 3).Content.IsCaged());
		Assert.Equal(27, Board.GetAllBlocks().Count);
		Board.RemoveAlarmBlock();
		Engine.Run(0.5f);
		Assert.DoesNotContain(Board.GetAllBlocks(), b => b is Alarm);
		Assert.NotNull(Cell(4, 0).Content);
	}

	/// <summary>
	/// With row 5 of column 0 emptied, calling MakeBlockFallIfPossible from row 4 up to row 0 moves
	/// each block down one row before the block above it is tried, so rows 0 to 4 end at rows 1 to
	/// 5 and row 0 is left free for the queued Tin.
	/// </summary>
	[Fact]
	public void BlocksFallAndTheBoardRefills()
	{
		Load(1);
		Block top = Cell(0, 0).Content, bottom = Cell(0, 5).Content;
		Cell(0, 5).ClearFromBoard();
		Cell(0, 5).Content = null;
		for (int row = 4; row >= 0; row--)
			Cell(0, row).MakeBlockFallIfPossible();
		Assert.Same(top, Cell(0, 1).Content);
		Assert.Same(Cell(0, 1), top.Space);
		Assert.Null(Cell(0, 0).Content);
		Drops.AddBlockToSpawn(BlockType.Tin);
		// The new block starts above its cell (positive local y) and, half a second later, has
		// settled at the cell position 0.2 back in z.
		Cell(0, 0).GenerateItem(true, 1);
		Block fresh = Cell(0, 0).Content;
		Assert.IsType<Tin>(fresh);
		Assert.True(fresh.transform.localPosition.y > 0);
		Engine.Run(0.5f);
		Assert.True(bottom == null);
		Near(Cell(0, 0).Position + Vector3.back * 0.2f, fresh.transform.localPosition);
		Near(Cell(0, 1).Position + Vector3.back * 0.2f, top.transform.localPosition);
	}

	/// <summary>
	/// Queued spawns come out first in the order they were queued, followed by Empty once the queue
	/// is used up. Across 300 draws at (0,0), all six default colours must appear.
	/// </summary>
	[Fact]
	public void DropsFollowPoolsAndAreCleanedUpOnWin()
	{
		Load(1);
		Drops.AddBlockToSpawn(BlockType.Tin);
		Drops.AddBlockToSpawn(BlockType.Ice);
		Assert.Equal(new[] { BlockType.Tin, BlockType.Ice, BlockType.Empty }, new[] { Drops.GetNextBlockToSpawn(), Drops.GetNextBlockToSpawn(), Drops.GetNextBlockToSpawn() });
		Assert.Equal(new[] { BlockType.Red, BlockType.Yellow, BlockType.Blue, BlockType.Green, BlockType.Purple, BlockType.Orange }, Drops.GetDefaultBlockTypes());
		var colours = Draw(0, 0, 300);
		Assert.All(colours, t => Assert.InRange(t, BlockType.Red, BlockType.Orange));
		Assert.Equal(6, colours.Distinct().Count());
		// With five moves left, dynamite enters the draws, and passing through Win removes it
		// again even after play resumes.
		Levels.RemainingMoves = 5;
		Assert.Contains(BlockType.Dynamite, Draw(0, 0, 50));
		GameLoop.State = GameState.Win;
		GameLoop.State = GameState.Playing;
		Assert.DoesNotContain(BlockType.Dynamite, Draw(0, 0, 50));
		GameDirector.Instance.ChangeDropGroup(Levels.CurrentLevel.BlockGroups[0]);
		Assert.All(Draw(0, 3, 40), t => Assert.Contains(t, new[] { BlockType.Red, BlockType.Blue }));
	}

	/// <summary>
	/// Each coroutine is given a fixed stretch of simulated time. DoSwapDestroy's callback resets
	/// done to false, which proves that it ran. DoPaw collects the red at (0,0) and destroys the
	/// blue at (5,5); after 3.5 seconds both are gone, both cells are refilled and the red goal
	/// reads 9.
	/// </summary>
	[Fact]
	public void BoosterAnimationsRunToTheirEnd()
	{
		Load(1);
		var cat = Object.FindObjectOfType<CatBoosterAnimator>();
		GameObject boosterCat = Engine.Find("Board/CatBooster/BoosterCat"), playerCat = Engine.Find("Board/Cat");
		bool done = false;
		cat.StartCoroutine(cat.DoSwap(new Block[0]));
		Engine.Run(1f);
		Assert.False(playerCat.activeSelf);
		cat.StartCoroutine(cat.DoPostSwap(() => done = true));
		Engine.Run(1f);
		Assert.True(done && playerCat.activeSelf && !boosterCat.activeSelf);
		cat.StartCoroutine(cat.DoDuster(0.5f, 0f));
		cat.StartCoroutine(cat.DoScoop(0.5f, 0f));
		Engine.Run(1f);
		Assert.False(boosterCat.activeSelf);
		cat.StartCoroutine(cat.DoSuperKitty(new Vector2(1, 1)));
		cat.StartCoroutine(cat.DoSwapDestroy(Cell(1, 1).Content, () => done = false));
		Engine.Run(1.2f);
		Assert.False(done);
		Assert.NotNull(Engine.Find("Board/swapDestroy"));
		Assert.False(boosterCat.activeSelf || Engine.Find("Board/CatBooster/DusterTrail").activeSelf);

		Block red = Cell(0, 0).Content, blue = Cell(5, 5).Content;
		var actions = new Dictionary<Block, EFinalAction> { [red] = EFinalAction.Collect, [blue] = EFinalAction.Destroy };
		cat.StartCoroutine(cat.DoPaw(actions));
		Engine.Run(1.5f);
		Assert.True(boosterCat.activeSelf);
		Engine.Run(2f);
		Assert.True(red == null && blue == null);
		Assert.True(Cell(0, 0).Content != null && Cell(5, 5).Content != null);
		Assert.Equal(9, LevelManager.GoalManager.GetGoalsCounts()[CollectGoal.Red]);
		Assert.True(playerCat.activeSelf && !boosterCat.activeSelf);
	}

	/// <summary>
	/// With running totals 3, 8 and 10, a draw of 4 passes 3 and stops at index 1 because 4 is at
	/// most 8, a draw of 9 stops at index 2, and draws from 0 to 3 give index 0.
	/// </summary>
	[Theory]
	[InlineData(0, 0)]
	[InlineData(3, 0)]
	[InlineData(4, 1)]
	[InlineData(8, 1)]
	[InlineData(9, 2)]
	[InlineData(10, 2)]
	public void FindIndexGivesTheFirstRunningTotalNotBelowTheDraw(int weight, int index)
	{
		Load(1);
		MethodInfo find = typeof(ItemDropManager).GetMethod("FindIndex", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(index, find.Invoke(Drops, new object[] { new List<int> { 3, 8, 10 }, weight, 0, 2 }));
	}

	/// <summary>
	/// At five moves left, the top row draws only dynamite or red; row 3, or six moves left, draws
	/// something else within 60 tries.
	/// </summary>
	[Theory]
	[InlineData(5, 0, true)]
	[InlineData(5, 3, false)]
	[InlineData(6, 0, false)]
	public void ConditionalPoolServesOnlyWhenMetAndOnTheTopRow(int moves, int row, bool fromPool)
	{
		Load(1);
		Levels.RemainingMoves = moves;
		Assert.Equal(fromPool, Draw(5, row, 60).All(t => t == BlockType.Dynamite || t == BlockType.Red));
	}

	/// <summary>
	/// Two collects and a destroy do not open the mouse pool, but after one more block is popped
	/// from a bubble and collected, exactly two mice follow and then the pool stops.
	/// </summary>
	[Fact]
	public void CollectedBlocksOpenAPoolThatStopsAfterItsDrops()
	{
		Load(2);
		Submit((0, 0, EFinalAction.Collect), (4, 0, EFinalAction.Collect), (0, 4, EFinalAction.Destroy));
		Assert.DoesNotContain(BlockType.Mouse, Draw(0, 0, 40));
		Submit((3, 2, EFinalAction.PopBubbleAndCollect));
		Assert.Equal(new[] { BlockType.Mouse, BlockType.Mouse }, Draw(0, 0, 2));
		Assert.DoesNotContain(BlockType.Mouse, Draw(0, 0, 40));
	}

	/// <summary>
	/// Puts each chosen cell's block and final action into a single chain link of a TriggerContext,
	/// the form that OnSubmit receives.
	/// </summary>
	static void Submit(params (int col, int row, EFinalAction action)[] blues)
	{
		var link = new TriggerChainLink();
		foreach (var (col, row, action) in blues)
			link.finalActions[Cell(col, row).Content] = action;
		var context = new TriggerContext();
		context.chainLinks.Add(link);
		Drops.OnSubmit(context);
	}

	/// <summary>
	/// Ten cells (columns 0 to 4, rows 4 and 5) are flooded. Free reds raise red's weight in group
	/// 2 from 4 to 9 and the default running total from 65 to 70, a bonus of 5. A yellow flood or
	/// caged reds leave red at 4 and the total at 65, and Wild stays uncounted at 0.
	/// </summary>
	[Theory]
	[InlineData(BlockType.Red, false, 9, 70)]
	[InlineData(BlockType.Yellow, false, 4, 65)]
	[InlineData(BlockType.Red, true, 4, 65)]
	public void MostAbundantFreeTypeGetsTheWeightBonus(BlockType flood, bool caged, int redWeight, int defaultTotal)
	{
		Load(1);
		Levels.RemainingMoves = 5;
		for (int col = 0; col < 5; col++)
			for (int row = 4; row < 6; row++)
				Put(col, row, flood, caged ? BlockEffect.Cage : BlockEffect.None);
		Drops.UpdateBlockCountOnBoard(Levels.CurrentLevel);
		Assert.Equal(redWeight, Levels.CurrentLevel.BlockGroups[2].Elements[1].RealTimeWeight);
		Assert.Equal(defaultTotal, Private<List<int>>(Drops, "DefaultDropGroupWeightList").Last());
		Assert.Equal(0, Private<Dictionary<BlockType, int>>(Drops, "m_BlockCountOnBoard")[BlockType.Wild]);
	}

	/// <summary>
	/// Each pick adds 25 to the score of the mouse type that was not picked and leaves the picked
	/// type's score unchanged.
	/// </summary>
	[Fact]
	public void MouseTypeTurnsLikelierAfterTheOtherIsPicked()
	{
		Load(1);
		for (int i = 0; i < 20; i++)
		{
			int vertical = Private<int>(Drops, "m_MouseVerticalScore"), horizontal = Private<int>(Drops, "m_MouseHorizontalScore");
			bool isVertical = Drops.GetRandomMouseType() == BlockType.MouseVertical;
			Assert.Equal((vertical + (isVertical ? 0 : 25), horizontal + (isVertical ? 25 : 0)),
				(Private<int>(Drops, "m_MouseVerticalScore"), Private<int>(Drops, "m_MouseHorizontalScore")));
		}
	}

	/// <summary>
	/// The purple at (5,1) never stops in the ghost cells at rows 2 and 3: with (5,4) emptied it
	/// lands there, and otherwise it stays at row 1.
	/// </summary>
	[Theory]
	[InlineData(true, 4)]
	[InlineData(false, 1)]
	public void BlocksFallThroughGhostCellsOntoNormalOnes(bool clearBelow, int landingRow)
	{
		Load(1);
		Block purple = Cell(5, 1).Content;
		if (clearBelow)
		{
			Cell(5, 4).ClearFromBoard();
			Cell(5, 4).Content = null;
		}
		Cell(5, 1).MakeBlockFallIfPossible();
		Assert.Same(purple, Cell(5, landingRow).Content);
		Assert.Null(Cell(5, 2).Content ?? Cell(5, 3).Content);
	}

	/// <summary>
	/// The bubble overlay is one child renderer named Effect, sorted 20 above its row's order.
	/// Adding the bubble again reuses that renderer, popping destroys it once time runs, and a
	/// later bubble makes a new one.
	/// </summary>
	[Fact]
	public void BubbleOverlayIsMadeOnceAndDestroyedOnPop()
	{
		Load(1);
		BlockSpace cell = Cell(2, 2);
		SpriteRenderer overlay = cell.RendererEffect;
		Assert.Equal("Bubble", overlay.sprite.name);
		Assert.Equal(BlockSpace.GetCorrectSortingOrder(Board, 2) + 20, overlay.sortingOrder);
		cell.AddEffect(BlockEffect.Bubble);
		Assert.Same(overlay, cell.RendererEffect);
		Assert.Single(Levels.gameField.GetComponentsInChildren<SpriteRenderer>(true), r => r.name == "Effect");
		cell.PopBubble();
		Engine.Run(0.1f);
		Assert.False(cell.HasBubble());
		Assert.True(overlay == null && cell.RendererEffect == null);
		cell.AddEffect(BlockEffect.Bubble);
		Assert.NotNull(cell.RendererEffect);
	}

	/// <summary>
	/// Running out of moves leads to PreFailed with its menu open. Setting GameOver raises OnLose,
	/// PrepareGame restarts play with 20 moves, and BackToMap ends in Map with the game field
	/// hidden.
	/// </summary>
	[Fact]
	public void RunningOutOfMovesOffersExtraMovesAndGameOverCleansUp()
	{
		Load(1);
		Levels.RemainingMoves = 0;
		Engine.Run(0.5f);
		Assert.Equal(GameState.PreFailed, GameLoop.State);
		Assert.True(MenuManager.Instance.IsOpen<PreFailed>());
		bool lost = false;
		GameLoop.OnLose += () => lost = true;
		GameLoop.State = GameState.GameOver;
		Assert.True(lost);
		GameLoop.State = GameState.PrepareGame;
		Assert.Equal((GameState.Playing, 20), (GameLoop.State, Levels.RemainingMoves));
		Levels.BackToMap();
		Engine.Run(0.1f);
		Assert.Equal(GameState.Map, GameLoop.State);
		Assert.False(Levels.gameField.activeSelf);
	}
}
