/*
 * Sets an icon and a count label for one RewardStack. The sprite is chosen from the serialized set
 * by reward type and, for cats and specific powerups or boosters, by subtype.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualReward : MonoBehaviour
{
    [SerializeField] private Sprite cat;
    [SerializeField] private Sprite coin;
    [SerializeField] private Sprite heart;
    [SerializeField] private Sprite random;
    [SerializeField] private Sprite duster;
    [SerializeField] private Sprite dynamite;
    [SerializeField] private Sprite laser;
    [SerializeField] private Sprite mouse;
    [SerializeField] private Sprite paw;
    [SerializeField] private Sprite scoop;
    [SerializeField] private Sprite swap;
    [SerializeField] private Sprite yarnball;
    [SerializeField] private Sprite halloweenCat;
    [SerializeField] private Sprite welcomePackageCat;
    [SerializeField] private Image icon;
    [SerializeField] private Text amount;
    
    public void Init(RewardStack rewardItem)
    {
        // Default label, for example 150 coins reads x150; the cat and infinite-lives cases
        // overwrite it below.
        amount.text = "x" + rewardItem.Amount;
        // Types with no case keep whatever sprite the icon already had; only the count text is
        // set.
        switch (rewardItem.Type)
        {
            case RewardStack.RewardType.Cat:
                switch (rewardItem.PremiumCat)
                {
                    case PremiumCat.Halloween:
                        // Assigns to the cat field itself, so the chosen sprite stays in that
                        // field for any later Init call on this instance.
                        cat = halloweenCat;
                        break;
                    case PremiumCat.Welcome:
                        cat = welcomePackageCat;
                        break;
                }
                icon.sprite = cat;
                // Cat rewards always read x1, whatever the Amount.
                amount.text = "x1";
                break;
            case RewardStack.RewardType.Coins:
                icon.sprite = coin;
                break;
            case RewardStack.RewardType.InfiniteLives:
                icon.sprite = heart;
                // Amount is divided by 60 with integer division, so 60 shows 1h, 90 also shows 1h,
                // and anything under 60 shows 0h.
                amount.text = string.Empty + rewardItem.Amount / 60 + "h";
                break;
            // Random boosters and random powerups share one sprite.
            case RewardStack.RewardType.RandomBooster:
                icon.sprite = random;
                break;
            case RewardStack.RewardType.RandomPowerup:
                icon.sprite = random;
                break;
            case RewardStack.RewardType.SpecificPowBoost:
                // A BoostType with no case here leaves the icon's previous sprite unchanged.
                switch (rewardItem.PowBoostIfAny)
                {
                    case BoostType.Duster:
                        icon.sprite = duster;
                        break;
                    case BoostType.Dynamite:
                        icon.sprite = dynamite;
                        break;
                    case BoostType.Laser:
                        icon.sprite = laser;
                        break;
                    case BoostType.Mouse:
                        icon.sprite = mouse;
                        break;
                    case BoostType.Paw:
                        icon.sprite = paw;
                        break;
                    case BoostType.Scoop:
                        icon.sprite = scoop;
                        break;
                    case BoostType.Swap:
                        icon.sprite = swap;
                        break;
                    case BoostType.YarnBall:
                        icon.sprite = yarnball;
                        break;
                }
                break;
        }
    }
}
