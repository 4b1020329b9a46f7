/*
 * Pre-level menu that shows boosts, earned stars, objectives and the level number, and starts the
 * level when the player has a life. It refreshes boosts and stars again whenever the data manager
 * reports a sync, and expands the charm HUD while open and collapses it on close.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MenuPlay : MenuObjectives
{
    #region Injected
    [Inject] private OBTETEC.HudCharmBehaviour m_hudCharmBhv = null;
	#endregion

    public Text LevelText;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Re-runs InitInfo after each data sync while the menu is enabled. The matching removal is
        // in OnDisable.
        NetworkManager.dataManager.OnDataSynched += InitInfo;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        NetworkManager.dataManager.OnDataSynched -= InitInfo;
    }

    protected override void OpenWindowInternal()
    {


        base.OpenWindowInternal();
		InitInfo();
        InitObjectives();

        m_CurrentLevel = GameData.GetOpenLevel();
        LevelText.text = string.Format(I2.Loc.ScriptLocalization.LevelX, m_CurrentLevel);

		m_hudCharmBhv.ExpandOrCollapse(true);
	}

	private void InitInfo()
	{
		// Each boost icon is found by a fixed child path under this menu, so renaming these
		// children breaks the lookup.
		transform.Find("Image/Boosts/Boost1").GetComponent<BoostIcon>().InitBoost();
		transform.Find("Image/Boosts/Boost2").GetComponent<BoostIcon>().InitBoost();
		transform.Find("Image/Boosts/Boost3").GetComponent<BoostIcon>().InitBoost();
		ActiveStars();
	}

    private void ActiveStars()
    {
        if (Stars.Length == 0)
        {
            return;
        }
        // Hides every star first, then shows the first starCount. For example, 2 stars turns on
        // Stars[0] and Stars[1] and leaves Stars[2] off.
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(false);
        }

        int starCount = GameData.GetStars(GameData.GetOpenLevel());
        for (int i = 0; i < starCount; i++)
        {
            Stars[i].gameObject.SetActive(true);
        }
    }

    protected override void CloseWindowInternal()
    {
        // When the game is over, closing this menu also returns to the map.
        if (OBTETEC.GameLoop.State == GameState.GameOver)
        {
            BackToMap();
        }

		m_hudCharmBhv.ExpandOrCollapse(false);

		base.CloseWindowInternal();
    }

    public void Play()
    {
        // The level can start only with infinite lives or at least one life. A life is spent only
        // when lives are not infinite.
        if (InitScript.Instance.HasInfiniteLives() || InitScript.Lifes > 0)
        {
            if (!InitScript.Instance.HasInfiniteLives())
            {
                InitScript.Instance.SpendLife(1);
            }

            // From a game over, the state goes to PrepareGame instead of queueing the loading
            // screen that goes to the board.
            if (OBTETEC.GameLoop.State != GameState.GameOver)
            {
                MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<FakeLoadingScreenManager>(false).GoToBoard();
            }
            else
            {
                OBTETEC.GameLoop.State = GameState.PrepareGame;
            }

            OnCloseButtonOrOverlayClicked();
        }
        else
        {
            MonoBehaviourSingleton<MenuManager>.Instance.DisplayLifeShop();
        }
    }
}
