/*
 * Copies the goal counts. On each collection it takes one off every goal still above zero that the
 * space's content matches, and off the Bubble goal when a bubble popped.
 */
using System.Collections.Generic;
using System.Linq;
using OBTETEC;

/// <summary>The level's goals and how many of each are still to collect.</summary>
public class GoalManager
{
	private readonly Dictionary<CollectGoal, int> m_Goals;

	public GoalManager(Dictionary<CollectGoal, int> _Goals)
	{
		// The copy leaves the caller's dictionary untouched.
		m_Goals = new Dictionary<CollectGoal, int>(_Goals);
	}

	public Dictionary<CollectGoal, int> GetGoalsCounts()
	{
		// This is the live dictionary, so callers see every later decrement.
		return m_Goals;
	}

	public void OnCollected(BlockSpace _Space, bool _BubblePopped)
	{
		// A snapshot of the keys is iterated while values change. && binds before ||, so the
		// Bubble case needs both _BubblePopped and the Bubble goal.
		foreach (CollectGoal goal in m_Goals.Keys.ToList())
			if (m_Goals[goal] > 0 && (_Space.ContentIsMatchingGoal(goal) || _BubblePopped && goal == CollectGoal.Bubble))
				m_Goals[goal]--;
	}
}
