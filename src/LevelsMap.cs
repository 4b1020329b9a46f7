/*
 * Handles a level chosen on the map. It saves the level number under the type "Memory" or "Levels"
 * and stacks the matching start menu. It then raises LevelSelected with a null sender.
 */
using System;

public static class LevelsMap
{
	public static event EventHandler<LevelReachedEventArgs> LevelSelected;

	// Opens the level-start menu of the selected level (number is 1-based).
	public static void OnLevelSelected(int number, LevelManager.Mode mode, WorldChunk chunk)
	{
		bool memory = mode == LevelManager.Mode.Memory;
		GameData.SetOpenLevel(number, memory ? "Memory" : "Levels");
		if (memory)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<OBTETEC.MenuPlayMemoryMode>();
		}
		else
		{
			MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<MenuPlay>();
		}
		LevelSelected?.Invoke(null, new LevelReachedEventArgs(number, mode, chunk));
	}
}
