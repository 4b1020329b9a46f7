/*
 * Info popup for the current challenge that fills the description, timer and reward texts from
 * ChallengeManager.CurrentChallenge each time it opens. When it is closed through
 * OpenChallengeMap, it calls the manager's Open just before the base close logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuInfoChallenge : Menu
{
    [Header("Description")]
    [SerializeField] private Text m_description;
    [Header("Timer")]
    [SerializeField] private CatTreeTimer m_timer;
    [Header("Rewards")]
    [SerializeField] private Text m_infiniteLivesCount;
    [SerializeField] private Text m_coinsCount;
    [SerializeField] private Text m_powerupsCount;

    private string m_powerupsFormat;
    private bool m_shouldOpenChallenge;
    private ChallengeManager m_cm;

    protected override void Awake()
    {
        base.Awake();

        m_cm = FindObjectOfType<ChallengeManager>();
        // The text authored in the scene is kept as the format string, so it needs a {0}
        // placeholder for the powerup count. Reading it after opening would return an already
        // formatted value.
        m_powerupsFormat = m_powerupsCount.text;
    }

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

        m_description.text = string.Format(I2.Loc.ScriptLocalization.BeatLevelsInARow, m_cm.CurrentChallenge.levelPositions.Length);
        m_timer.SetTimer(m_cm.CurrentChallenge.GetRemainingTime());

        m_infiniteLivesCount.text = string.Format(I2.Loc.ScriptLocalization.XMins, m_cm.CurrentChallenge.minutesOfUnlimitedLives);
        m_coinsCount.text = string.Format(I2.Loc.ScriptLocalization.XCoins, m_cm.CurrentChallenge.rewardCoinCount);
        m_powerupsCount.text = string.Format(m_powerupsFormat, m_cm.CurrentChallenge.rewardPowerupOrBoosterCount);
    }

    protected override void CloseWindowInternal()
    {
        if (m_shouldOpenChallenge)
        {
            // The flag is cleared first so that a later plain close does not open the challenge
            // again.
            m_shouldOpenChallenge = false;
            m_cm.Open();
        }

        base.CloseWindowInternal();
    }

    public void OpenChallengeMap()
    {
        m_shouldOpenChallenge = true;
        OnCloseButtonOrOverlayClicked();
    }
}
