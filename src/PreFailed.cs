/*
 * Last-chance screen shown before a level is lost. It offers 5 extra moves for coins. The bonus is
 * infinite lives when the player has none and the cooldown has passed; otherwise it is power-ups
 * picked by the current lose streak. Buying sets a flag and closes the menu, and the close step
 * applies the bonus and resumes play. Closing without buying ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PreFailed : Menu
{
    #region Editor Variables
    [SerializeField] private Button m_BuyButton = null;
    [SerializeField] private Text m_BuyPrice = null;

    /// <summary>
    /// One slot for each power-up a reward can show. There must be at least as many slots as the
    /// largest PowerUps array.
    /// </summary>
    [SerializeField] private GameObject[] m_PowerUps;
    /// <summary>
    /// Ordered by BoostType starting at blockSwap.
    /// </summary>
    [SerializeField] private Sprite[] m_PowerUpSprites;
    [SerializeField] private GameObject m_PowerUpRoot;

    /// <summary>
    /// Rewards indexed by lose streak. It must hold at least one entry, because the last entry
    /// covers all higher streaks.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<LoseStreakRewards> m_LoseStreakRewards = new System.Collections.Generic.List<LoseStreakRewards>();
    #endregion

    #region Injected
	[Inject] private CatAnimController i_CatAnimController = null;
    #endregion

    private int FailedCost = 0;
    private bool boughtExtraMoves = false;

    #region Public Functions
	public virtual void OnPreLose()
	{
        MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<PreFailed>(false);
	}
    #endregion

    #region Menu Impl
    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

        // Resets the purchase state and button each time the window opens.
        boughtExtraMoves = false;
        isInfiniteLifeAvailable = false;
        m_BuyButton.interactable = true;

        FailedCost = 25;
        m_BuyPrice.text = FailedCost.ToString();

        if (InitScript.Lifes <= 0)
        {
            System.TimeSpan time = System.DateTime.Now - GameData.GetLastTimeInfiniteLivesAsPowerUpWasGiven();
            // With the default 4-hour cooldown, an offer given at 10:00 is available again from
            // 14:00. The offer also needs zero lives and no active infinite lives.
            if (time.TotalHours >= hoursOfCooldown && !InitScript.Instance.HasInfiniteLives())
            {
                isInfiniteLifeAvailable = true;
            }
        }

        if (isInfiniteLifeAvailable)
        {
            InitWindowElements();
        }
        else
        {
            InitStreakBonus();
        }
    }
    #endregion

    #region Private Functions

    [Header("Infinite life bonus")]
    [SerializeField]
    private Transform InfiniteLifeContainer;
    [SerializeField]
    private Text duration;
    [SerializeField]
    private int minutesOfInfiniteLives = 15;
    /// <summary>
    /// Coin price of the infinite-life offer.
    /// </summary>
    [SerializeField]
    private int cost = 25;
    [SerializeField]
    private int hoursOfCooldown = 4;
    private bool isInfiniteLifeAvailable = false;

    private void InitWindowElements()
    {
        InfiniteLifeContainer.gameObject.SetActive(isInfiniteLifeAvailable);
        m_PowerUpRoot.SetActive(false);
        duration.text = string.Format(
            I2.Loc.ScriptLocalization.XMins, minutesOfInfiniteLives.ToString());
        m_BuyPrice.text = cost.ToString();
    }

    private void InitStreakBonus()
    {
        InfiniteLifeContainer.gameObject.SetActive(false);
        for (int i = 0; i < m_PowerUps.Length; ++i)
        {
            m_PowerUps[i].SetActive(false);
        }

        // Clamps the streak to the last reward. For example, streak 5 with 3 rewards uses index 2.
        int streakIndex = Mathf.Min(LevelManager.Instance.LoseStreak, m_LoseStreakRewards.Count - 1);

        m_PowerUpRoot.SetActive(m_LoseStreakRewards[streakIndex].PowerUps.Length > 0);

        for (int i = 0; i < m_LoseStreakRewards[streakIndex].PowerUps.Length; ++i)
        {
            BoostType key = m_LoseStreakRewards[streakIndex].PowerUps[i];
            m_PowerUps[i].SetActive(true);
            // Maps a boost to its sprite by offset from blockSwap.
            m_PowerUps[i].GetComponentInChildren<Image>().sprite = m_PowerUpSprites[(int)key - (int)BoostType.blockSwap];
        }

        m_BuyPrice.text = m_LoseStreakRewards[streakIndex].Price.ToString();
    }

    protected override void CloseWindowInternal()
    {
        // Set only by ExtraMovesBought before it closes the menu.
        if (boughtExtraMoves)
        {
            if (isInfiniteLifeAvailable)
            {
                isInfiniteLifeAvailable = false;
                InfiniteLifeContainer.gameObject.SetActive(false);
                GameData.SetLastTimeInfiniteLivesAsPowerUpWasGiven(System.DateTime.Now);
                InitScript.Instance.SetInfiniteLivesEndTime(ItemSource.none, minutesOfInfiniteLives);
            }
            else
            {
                // Computed before LoseStreak is incremented below, so it gives the same reward
                // that was displayed.
                int streakIndex = Mathf.Min(LevelManager.Instance.LoseStreak, m_LoseStreakRewards.Count - 1);

                LevelManager.Instance.ReplaceRandomNormalBlock(m_LoseStreakRewards[streakIndex].PowerUps);
            }
            
            RemoveAlarm();
            // Both bonus kinds add 5 moves, raise the lose streak and resume play.
            LevelManager.Instance.RemainingMoves += 5;
            LevelManager.Instance.LoseStreak += 1;
            i_CatAnimController.StartLevel();
            OBTETEC.GameLoop.State = GameState.Playing;
        }
        else
        {
            // Any close without a purchase, including GiveUp, ends the game.
            OBTETEC.GameLoop.State = GameState.GameOver;
        }
        base.CloseWindowInternal();
    }

    private void RemoveAlarm()
    {
        LevelManager.Instance.Board.RemoveAlarmBlock();
    }

	public void GiveUp()
	{
		MonoBehaviourSingleton<Elastic>.Instance.OnGiveUp(LevelManager.GoalManager.GetGoalsCounts());
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu(this);
    }

    public void BuyExtraMoves()
    {
        int streakIndex = Mathf.Min(LevelManager.Instance.LoseStreak, m_LoseStreakRewards.Count - 1);
        // The local cost shadows the field. It is the streak price, or the infinite-life price
        // when that offer is shown.
        int cost = !isInfiniteLifeAvailable ? m_LoseStreakRewards[streakIndex].Price : this.cost;

        if (InitScript.Coins >= cost)
        {
            InitScript.Instance.SpendCoins(cost);
            // Disabled so that a second tap cannot spend coins again.
            m_BuyButton.interactable = false;
            ExtraMovesBought();
        }
        else
        {
            // With too few coins the shop opens, and this window stays open.
            ShopManager.Instance.ShowShopMenu();
        }
    }

	public void ExtraMovesBought()
	{
		MonoBehaviourSingleton<Elastic>.Instance.OnExtraMoveBought();
		// The flag must be set before closing, because CloseWindowInternal reads it.
		boughtExtraMoves = true;
		MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu(this, true);
	}
    #endregion

    /// <summary>
    /// Serializable so the reward list can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    private struct LoseStreakRewards
    {
        public BoostType[] PowerUps;
        public int Price;
    }
}
