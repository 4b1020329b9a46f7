/*
 * Rating prompt queued after a win. Rating or choosing never marks the game as rated so it is not
 * queued again, and closing resets the game loop's pass-level counter.
 */
using UnityEngine;

public class RateWindow : Menu
{
    public void OnWin()
    {
        // Checks the level two below the open one. For example, open level 12 checks level 10.
        if (!GameData.AlreadyRated() &&
            InitScript.Instance.WorldData.IsGoldLevel(GameData.GetOpenLevel() - 2) &&
            GameData.GetOpenLevelType() == "Levels")
        {
            Debug.Log("Rate queued.");
            MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<RateWindow>(false);
        }
    }

    protected override void CloseWindowInternal()
    {
        OBTETEC.GameLoop.PassLevelCounter = 0;
        base.CloseWindowInternal();
    }

    public void GoRate()
    {
        Facebook.Unity.FB.LogAppEvent("fb_mobile_rate");
        Application.OpenURL(InitScript.Instance.RateURL);
        GameData.SetRated(true);
        OnCloseButtonOrOverlayClicked();
    }

    public void Never()
    {
        // Marks the game as rated without opening the store page, so OnWin stops queueing this
        // window.
        GameData.SetRated(true);
        OnCloseButtonOrOverlayClicked();
    }
}
