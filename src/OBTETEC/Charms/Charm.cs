using System;
using System.Linq;
using UnityEngine;

namespace OBTETEC.Charms
{
	/// <summary>A charm read from Resources/Charms.json; its duplicates are saved, and its level follows from them.</summary>
	public class Charm
	{
		public string Name;
		public bool IsPremium;
		public int UnlockLevel;
		// Duplicates needed for each level-up, and the trigger block count at each level (one more entry).
		public int[] Goals;
		public int[] BlockCounts;
		// The carousel icon, then the larger one the star chest card shows.
		public Sprite[] Icons;

		private int Duplicates
		{
			get { return PlayerPrefs.GetInt("CharmDupes_" + Name, 0); }
			set { PlayerPrefs.SetInt("CharmDupes_" + Name, value); }
		}

		public bool HasBeenShownToUser
		{
			get { return PlayerPrefs.GetInt("CharmShown_" + Name, 0) == 1; }
			set { PlayerPrefs.SetInt("CharmShown_" + Name, value ? 1 : 0); }
		}

		public string GetName() => Name;
		public string GetNameKey() => Name;
		public string GetDescriptionKey() => Name + "Desc";
		public Sprite GetSprite(bool large = false) => Icons[large ? 1 : 0];
		public bool IsUnlockedIfPlayerReached(int lastUnlockedLevel) => lastUnlockedLevel >= UnlockLevel;
		public int GetRequiredBlockCount(int level) => BlockCounts[Math.Min(level, BlockCounts.Length - 1)];

		public int GetLevel()
		{
			int level = 0, duplicates = Duplicates;
			while (level < Goals.Length && (duplicates -= Goals[level]) >= 0)
				level++;
			return level;
		}

		public bool IsMaxLevel() => GetLevel() >= Goals.Length;

		// At the last level the bar stays full: the duplicates are capped at the sum of the goals.
		private int ShownLevel => Math.Min(GetLevel(), Goals.Length - 1);
		public int GetGoalRelativeToCurrentLevel() => Goals[ShownLevel];
		public int GetCurrentDuplicatesRelativeToCurrentLevel() => Duplicates - Goals.Take(ShownLevel).Sum();

		public bool AddDuplicatesAndSave(int count)
		{
			int level = GetLevel();
			Duplicates = Math.Min(Duplicates + count, Goals.Sum());
			PlayerPrefs.Save();
			return GetLevel() > level;
		}
	}
}
