/*
 * Value type whose properties are set only by its factories and by Json.NET through JsonProperty.
 * Each factory sets only the fields its reward type uses and leaves the rest at their defaults.
 */
using Newtonsoft.Json;
public struct RewardStack
{
    [JsonProperty]
    public RewardType Type { get; private set; }
    [JsonProperty]
    public int Amount { get; private set;}
    [JsonProperty]
    public BoostType PowBoostIfAny { get; private set;}
    [JsonProperty]
    public PremiumCat PremiumCat{ get; private set;}

    [JsonProperty]
    public bool CouldBeSuperKitty { get; private set; }

    /// <summary>
    /// Raw ints are cast straight to the enums with no range check, so they map by enum position;
    /// the BoostShop menu is looked up on every call.
    /// </summary>
    public static RewardStack MakeGeneric(int type, int amount, int powBoostIfAny)
    {
        var shop = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<BoostShop>();

        // If a random booster is asked for but none are available, the reward becomes 10 coins, so
        // (RandomBooster, 3) turns into (Coins, 10).
        if (type == (int)RewardType.RandomBooster && shop.GetAvailableBoosters(false).Length == 0)
        {
            type = (int)RewardType.Coins;
            amount = 10;
        }

        return new RewardStack
        {
            Type = (RewardType)type,
            Amount = amount,
            PowBoostIfAny = (BoostType)powBoostIfAny
        };
    }

    public static RewardStack MakeRestoreLives()
    {
        return new RewardStack
        {
            Type = RewardType.RestoreLives
        };
    }

    /// <summary>
    /// For this type Amount carries the duration in minutes.
    /// </summary>
    public static RewardStack MakeInfiniteLives(int minutes)
    {
        return new RewardStack
        {
            Type = RewardType.InfiniteLives,
            Amount = minutes
        };
    }

    public static RewardStack MakeCoins(int amount)
    {
        return new RewardStack
        {
            Type = RewardType.Coins,
            Amount = amount
        };
    }

    public static RewardStack MakePowBoost(BoostType powBoost, int amount)
    {
        return new RewardStack
        {
            Type = RewardType.SpecificPowBoost,
            PowBoostIfAny = powBoost,
            Amount = amount
        };
    }

    public static RewardStack MakePremiumCat(PremiumCat _Cat)
    {
        return new RewardStack
        {
            Type = RewardType.Cat,
            PremiumCat = _Cat
        };
    }

    public static RewardStack MakeRandomPowerup(int amount)
    {
        return new RewardStack
        {
            Type = RewardType.RandomPowerup,
            Amount = amount
        };
    }

    public static RewardStack MakeRandomBooster(int amount, bool couldBeSuperKitty = false)
    {
        return new RewardStack
        {
            Type = RewardType.RandomBooster,
            Amount = amount,
            CouldBeSuperKitty = couldBeSuperKitty
        };
    }

    /// <summary>
    /// Member order fixes the underlying values 0 to 6 that MakeGeneric's int type refers to.
    /// </summary>
    public enum RewardType
    {
        Coins,
        RestoreLives,
        InfiniteLives,
        RandomPowerup,
        RandomBooster,
        SpecificPowBoost,
        Cat
    }
}
