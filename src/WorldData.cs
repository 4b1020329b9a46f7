using System;

// The world map's data, read by InitScript from Resources/WorldData.json.
public class WorldData
{
	public int LevelCount;
	public int[] GoldLevels = new int[0];
	public int[] MemoryLevels = new int[0];

	public bool IsGoldLevel(int level)
	{
		return Array.IndexOf(GoldLevels, level) >= 0;
	}

	public bool IsMemoryLevel(int level)
	{
		return Array.IndexOf(MemoryLevels, level) >= 0;
	}
}
