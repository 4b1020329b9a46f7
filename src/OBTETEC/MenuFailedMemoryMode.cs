/*
 * Failed screen for memory mode. It marks which of three challenge goals were reached from
 * GoalStarCount. Closing it either reloads the level in the current mode and queues the
 * memory-mode play menu, or returns to the map.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuFailedMemoryMode : MenuFailed
{
    [Header("Challenge goals")]
    [SerializeField]
    private Graphic Check1;
    [SerializeField]
    private Graphic Check2;
    [SerializeField]
    private Graphic Check3;
    [SerializeField]
    private Graphic Cross1;
    [SerializeField]
    private Graphic Cross2;
    [SerializeField]
    private Graphic Cross3;
    public int GoalStarCount;
    private bool retryInMemoryMode = false;

    protected override void QueueMenu()
    {
        MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<MenuFailedMemoryMode>(false);
    }

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();
        // A check shows for each goal up to GoalStarCount, and a cross shows for the rest. For
        // example, 2 enables Check1 and Check2 and Cross3.
        Check1.enabled = (GoalStarCount >= 1);
        Check2.enabled = (GoalStarCount >= 2);
        Check3.enabled = (GoalStarCount >= 3);

        Cross1.enabled = !Check1.enabled;
        Cross2.enabled = !Check2.enabled;
        Cross3.enabled = !Check3.enabled;
    }

    protected override void CloseWindowInternal()
    {
        if(retryInMemoryMode)
        {
            // The flag is cleared before reloading, so the next close of this menu defaults to the
            // map.
            retryInMemoryMode = false;
            LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentMode, null, null);
            MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<OBTETEC.MenuPlayMemoryMode>(false);
        }
        else
        {
            BackToMap();
        }

        base.CloseWindowInternal();
    }

    /// <summary>
    /// The flag is cleared by the close it causes, so a later plain close goes back to the map.
    /// </summary>
    public void RetryLevel()
    {
        retryInMemoryMode = true;
        OnCloseButtonOrOverlayClicked();
    }
}

namespace OBTETEC
{
    public class MenuPlayMemoryMode : MenuPlay
    {
    }
}
