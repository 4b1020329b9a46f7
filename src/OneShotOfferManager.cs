/*
 * Decides when the one-shot coin offer appears, and answers price and purchase queries about it.
 * On each map-state event it checks once whether the player has passed level 6 and has not bought
 * the pack, and if so prepares and queues the offer menu.
 */
using UnityEngine;
using Zenject;

public class OneShotOfferManager : IInitializable
{
    public const string c_CoinsOffer1PackID = "com.ralralorgame.kittyjourney.oneshotoffer1";
    public const string c_CoinsOffer1FakePackID = "com.ralralorgame.kittyjourney.coinspack2";

    bool m_AlreadyShown = false;

    public void Initialize()
    {
        // Must be called for the map-state handler to be attached.
        OBTETEC.GameLoop.OnMapState += DisplayMaybe;
    }

    void DisplayMaybe()
    {
        // The check runs at most once per manager. The shown flag is set even when the pack is
        // already bought. For example, an unclamped last unlocked level of 7 passes, and 6 does
        // not.
        if (GameData.GetLastUnlockedLevelUnclamped() > 6 && !m_AlreadyShown)
        {
            m_AlreadyShown = true;
            if (!GameData.HasMadeUniquePurchase(c_CoinsOffer1PackID))
            {
                MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<OneShotOfferCoinsMenu>().EarlySetup();
                MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<OneShotOfferCoinsMenu>(false);
            }
        }
    }

    public static bool IsOneShotOffer(string _PurchaseId)
    {
        // Only the real pack ID matches. The second ID, used only to show a price, does not.
        return _PurchaseId == c_CoinsOffer1PackID;
    }

    public static void OnOneShotOfferBought(string _PurchaseId)
    {
        // The purchase ID is not read, because there is only one offer.
        MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<OneShotOfferCoinsMenu>().OnOneShotCoinsOfferBought();
    }

    public static string[] GetOneShotOfferPriceID()
    {
        return new string[]
        {
            c_CoinsOffer1PackID,
            c_CoinsOffer1FakePackID
        };
    }
}
