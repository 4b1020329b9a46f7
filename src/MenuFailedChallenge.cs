/*
 * Failure menu for challenge levels. It queues itself once and shows the challenge number and
 * progress from the assigned ChallengeLevel. It hides the restart button when the last watched
 * video seed equals the current challenge's seed. On close it either reloads the level and queues
 * the play menu, or returns to the map.
 */
using UnityEngine;

[RequireComponent(typeof(ChallengeProgressComponent))]
public class MenuFailedChallenge : MenuFailed
{
    [SerializeField] private GameObject m_RestartButton;

    private ChallengeLevel m_ChallengeLevel;

    /// <summary>
    /// Write-only, and it must be set before the menu opens, because OpenWindowInternal
    /// dereferences it.
    /// </summary>
    public ChallengeLevel ChallengeLevel
    {
        set
        {
            m_ChallengeLevel = value;
        }
    }

    protected override void QueueMenu()
    {
        // Keeps repeated failure triggers from queuing a second copy of this menu.
        if (!MonoBehaviourSingleton<MenuManager>.Instance.IsOpen<MenuFailedChallenge>())
        {
            MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<MenuFailedChallenge>(false);
        }
    }

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();
        m_CurrentLevel = m_ChallengeLevel.DisplayedIndex;
        m_Level.text = string.Format(I2.Loc.ScriptLocalization.ChallengeX, m_CurrentLevel);

        // For example, failing at DisplayedIndex 3 reports 2 completed levels out of
        // levelPositions.Length.
        int levelsCompletedThisTime = m_ChallengeLevel.DisplayedIndex - 1;

        ChallengeManager cm = FindObjectOfType<ChallengeManager>();
        int requiredLevelsCount = cm.CurrentChallenge.levelPositions.Length;
        GetComponent<ChallengeProgressComponent>().Reset(levelsCompletedThisTime, requiredLevelsCount, true);

        m_RestartButton.SetActive(GameData.GetLastWatchedVideoCtcSeed() != cm.CurrentChallenge.GetSeed());
    }

    protected override void CloseWindowInternal()
    {
        if (retry)
        {
            LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentMode, null, null);
            MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<MenuPlayChallenge>(false);
            FindObjectOfType<ChallengeManager>().OnRetry();
        }
        else
        {
            BackToMap();
        }
    }

    public void WatchAds()
    {
        AdsManager.Instance.ShowAds(RewardedAdsType.RetryCTC);
    }
}
