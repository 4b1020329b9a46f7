/*
 * Defines the rewards a chest can grant: a base Loot with a count, an eligibility check, a name, a
 * sprite, a card prefab and an Obtain hook, plus subclasses for boosts, coins, lives and charm
 * duplicates. A chest view asks each Loot for its card prefab and sprite and then calls Obtain to
 * grant it. CharmLoot also reports how the charm's fill changed through OnObtain, so a card can
 * animate it.
 */
using I2.Loc;
using System;
using UnityEngine;
using Zenject;

public class Loot
{
    [Inject]
    protected SpriteDatabase _spriteDatabase;

    /// <summary>
    /// How many units Obtain grants and the card shows as "xN".
    /// </summary>
    public int Count = 1;
    /// <summary>
    /// Checked by LootManager.Roll; a loot whose predicate returns false is left out of that roll.
    /// </summary>
    public Func<bool> IsEligible = () => true;

    public virtual string GetName()
    {
        return GetType().Name;
    }

    public virtual Sprite GetSprite()
    {
        // Enum.Parse throws unless GetName matches a RewardSprites member exactly, so subclasses
        // that rely on this default must return such a name.
        return _spriteDatabase.Get((RewardSprites)Enum.Parse(typeof(RewardSprites), GetName()));
    }

    public virtual StarChestCard GetCardPrefab()
    {
        return Resources.Load<StarChestCard>("StarChestCards/StarChest Card");
    }

    public virtual void Obtain(Vector3? position = null)
    {

    }

    /// <summary>
    /// MemberwiseClone is shallow: the copy's Count can change freely, but delegates such as
    /// IsEligible stay shared with the original.
    /// </summary>
    public Loot Copy() => (Loot)MemberwiseClone();
}

public class BoosterOrPowerup : Loot
{
    public BoostType Type;

    public override string GetName()
    {
        return Type.ToString();
    }

    public override Sprite GetSprite()
    {
        return MenuManager.Instance.GetMenu<BoostShop>().GetBoostSprite(Type);
    }

    public override void Obtain(Vector3? position = null)
    {
        InitScript.Instance.AddBoost(ItemSource.mapChest, Type, Count);
    }
}

public class Coins : Loot
{
    public override string GetName()
    {
        return "Coins";
    }

    public override void Obtain(Vector3? position = null)
    {
        InitScript.Instance.AddCoins(ItemSource.mapChest, Count, position, 0f, Count, -1f);
    }
}

public class Lifes : Loot
{
    public override string GetName()
    {
        return "Lifes";
    }

    public override void Obtain(Vector3? position = null)
    {
        InitScript.Instance.AddLife(Count);
    }
}

public class CharmLoot : Loot
{
	public delegate void HandleObtain(float previousFillValue, float currentFillValue, bool levelUp);

	public OBTETEC.Charms.Charm InnerCharm;
    public HandleObtain OnObtain;

    public override string GetName()
    {
        return InnerCharm.GetName();
    }

    public override Sprite GetSprite()
    {
        return InnerCharm.GetSprite(true);
    }

    public override StarChestCard GetCardPrefab()
    {
        return Resources.Load<StarChestCard>("StarChestCards/StarChest Card Charm");
    }

    /// <summary>
    /// The fill values are duplicates within the current level divided by that level's goal, read
    /// before and after adding. For example, 3 of 5 gives 0.6. When AddDuplicatesAndSave reports a
    /// level-up, the second value belongs to the new level. A card's Turn subscribes to OnObtain,
    /// so Turn runs before Obtain in the chest sequence.
    /// </summary>
    public override void Obtain(Vector3? position = null)
    {
        Debug.Log($"1 {InnerCharm.GetLevel()} : {InnerCharm.GetCurrentDuplicatesRelativeToCurrentLevel()}/{InnerCharm.GetGoalRelativeToCurrentLevel()}");

        float previousFillValue = (float)InnerCharm.GetCurrentDuplicatesRelativeToCurrentLevel() / InnerCharm.GetGoalRelativeToCurrentLevel();
        bool levelUp = InnerCharm.AddDuplicatesAndSave(Count);
        float currentFillValue = (float)InnerCharm.GetCurrentDuplicatesRelativeToCurrentLevel() / InnerCharm.GetGoalRelativeToCurrentLevel();

        Debug.Log($"2 {InnerCharm.GetLevel()} : {InnerCharm.GetCurrentDuplicatesRelativeToCurrentLevel()}/{InnerCharm.GetGoalRelativeToCurrentLevel()}");

        OnObtain(previousFillValue, currentFillValue, levelUp);

        if (levelUp)
        {
            MenuManager.Instance.GetMenu<OBTETEC.Charms.MenuCharmsUpgrade>().QueueUpgradedCharm(InnerCharm, true);
        }
    }
}
