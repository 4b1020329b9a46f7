using System.Collections.Generic;

namespace OBTETEC
{
public class TriggerChainLink
{
	public Dictionary<Block, EFinalAction> finalActions = new Dictionary<Block, EFinalAction>();

	/// <summary>Removes the blocks at once: collected ones count for the goals, a bubble is popped first; then the board refills.</summary>
	public static void EraseInstant(Dictionary<Block, EFinalAction> _FinalActions)
	{
		foreach (KeyValuePair<Block, EFinalAction> action in _FinalActions)
		{
			BlockSpace space = action.Key.Space;
			if (action.Value != EFinalAction.Destroy)
				LevelManager.GoalManager.OnCollected(space, action.Value == EFinalAction.PopBubbleAndCollect);
			if (action.Value == EFinalAction.PopBubbleAndCollect)
				space.PopBubble();
			space.ClearFromBoard();
			space.Content = null;
		}
		LevelManager.Instance.Board.Refill();
	}
}
}
