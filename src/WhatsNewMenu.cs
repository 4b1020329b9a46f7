/*
 * Queues the news menu once per newsId; marking it seen at queue time makes later calls skip it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhatsNewMenu : Menu
{
    [SerializeField] private int newsId;
    
    public void DisplayIfFreshNews()
    {
        if (!GameData.WasNewSeen(newsId))
        {
            MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<WhatsNewMenu>(false);
            GameData.MarkNewAsSeen(newsId);
        }
    }
}
