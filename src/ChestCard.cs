/*
 * A card face that shows a question mark until OpenReward grants a reward and shows its icon and
 * amount. The reward type picks both the sprite and the grant call, using the boost shop for
 * random and specific boosts. A Cat reward instead hides the icon and text, shows the cat on the
 * border, unlocks it and queues the cat selector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCard : MonoBehaviour
{
	[SerializeField]
	private Image m_questionMark;

	[SerializeField]
	private Image m_reward;

	[SerializeField]
	private Image m_Border;

	[SerializeField]
	private Text m_text;

    [SerializeField]
    private Sprite m_SpriteInfiniteLives;

    [SerializeField]
    private Sprite m_SpriteCoins;

    [SerializeField]
    private Sprite m_SpriteRefillLives;


    public RectTransform rectTransform = null;

    /// <summary>
    /// Runs each time the card is shown, so a reused card returns to the closed state.
    /// </summary>
    public void OnEnable()
    {
        m_questionMark.enabled = true;
        m_reward.enabled = false;
        m_text.enabled = false;
    }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void OpenReward(RewardStack reward)
    {
        m_questionMark.enabled = false;
        m_reward.enabled = true;
        m_text.enabled = true;


        // Fetched before the switch, though only the boost cases use it.
        BoostShop shop = MenuManager.Instance.GetMenu<BoostShop>();

        switch (reward.Type)
        {
            case RewardStack.RewardType.InfiniteLives:
                m_reward.sprite = m_SpriteInfiniteLives;
                InitScript.Instance.SetInfiniteLivesEndTime(InitScript.Instance.ItemSourceContext, reward.Amount);
                break;
            case RewardStack.RewardType.Coins:

                m_reward.sprite = m_SpriteCoins;
                InitScript.Instance.AddCoins(InitScript.Instance.ItemSourceContext, reward.Amount, transform.position);
                break;
            case RewardStack.RewardType.RandomPowerup:
                var _pow = shop.GetRandomBoost(true);
                m_reward.sprite = shop.GetBoostSprite(_pow);

                InitScript.Instance.AddBoost(InitScript.Instance.ItemSourceContext, _pow, reward.Amount);
                break;
            case RewardStack.RewardType.RandomBooster:
                var _booster = shop.GetRandomBoost(false, reward.CouldBeSuperKitty);
                m_reward.sprite = shop.GetBoostSprite(_booster);

                InitScript.Instance.AddBoost(InitScript.Instance.ItemSourceContext, _booster, reward.Amount);
                break;
            case RewardStack.RewardType.RestoreLives:
                m_reward.sprite = m_SpriteRefillLives;
                InitScript.Instance.RestoreLifes(InitScript.Instance.ItemSourceContext);
                break;
            case RewardStack.RewardType.SpecificPowBoost:
                m_reward.sprite = shop.GetBoostSprite(reward.PowBoostIfAny);
                InitScript.Instance.AddBoost(InitScript.Instance.ItemSourceContext, reward.PowBoostIfAny, reward.Amount);
                break;
			case RewardStack.RewardType.Cat:
				m_text.enabled = false;
				m_reward.enabled = false;
				m_Border.sprite = PremiumCatManager.GetCatSprite(reward.PremiumCat);
				// The cat is unlocked by its enum name.
				GameData.UnlockPremiumCat (reward.PremiumCat.ToString (), true);
				MenuManager.Instance.QueueMenu<CatSelectorMenu> ();
				break;
        }

        // Built for every type, even though Cat hides the text and RestoreLives replaces it.
        string str = "+" + reward.Amount;

        if (reward.Type == RewardStack.RewardType.InfiniteLives)
        {
            // The argument closes and reopens the size tag, so the amount appears at full size
            // while the localized words are size 20. With a format like "{0} min" and amount 30 it
            // yields "<size=20></size>+30<size=20> min</size>".
            str = string.Format("<size=20>"+I2.Loc.ScriptLocalization.XMins+"</size>", "</size>" + str + "<size=20>");
        }
        else if (reward.Type == RewardStack.RewardType.RestoreLives)
        {
            str = I2.Loc.ScriptLocalization.Refill;
        }

        m_text.text = str;
    }
}
