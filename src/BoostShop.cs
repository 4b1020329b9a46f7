using System.Linq;
using UnityEngine;

/// <summary>The boosts' sprites and the level each one unlocks at, one entry for each BoostType member, in the enum's order.</summary>
public class BoostShop : Menu
{
	[SerializeField] private Sprite[] m_BoostSprites;
	[SerializeField] private int[] m_UnlockLevels;

	public Sprite GetBoostSprite(BoostType type)
	{
		return m_BoostSprites[(int)type];
	}

	// Boosters run from Paw to Swap, power-ups from blockSwap on; available ones are unlocked by the player's last level.
	public BoostType[] GetAvailableBoosters(bool powerup)
	{
		return Kind(powerup).Where(b => m_UnlockLevels[(int)b] <= GameData.GetLastUnlockedLevelUnclamped()).ToArray();
	}

	// Draws among the available ones, or among all of the kind while none is; the super kitty (Laser) only if allowed.
	public BoostType GetRandomBoost(bool powerup, bool couldBeSuperKitty = false)
	{
		BoostType[] available = GetAvailableBoosters(powerup);
		BoostType[] pool = (available.Length > 0 ? available : Kind(powerup)).Where(b => couldBeSuperKitty || b != BoostType.Laser).ToArray();
		return pool[Random.Range(0, pool.Length)];
	}

	private static BoostType[] Kind(bool powerup)
	{
		return ((BoostType[])System.Enum.GetValues(typeof(BoostType))).Where(b => (b >= BoostType.blockSwap) == powerup).ToArray();
	}
}
