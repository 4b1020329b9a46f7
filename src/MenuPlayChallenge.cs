/*
 * Pre-level menu for a challenge. When opened with a ChallengeLevel, it sets up the three boost
 * icons, the objectives, the levels-to-go text and the progress bar; otherwise it closes itself at
 * once. Play spends a life unless infinite lives are active, queues the loading screen toward the
 * board and closes; with no lives left it shows the life shop. Closing during game over returns to
 * the map first.
 */
using OBTETEC;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ChallengeProgressComponent))]
public class MenuPlayChallenge : MenuObjectives
{
    public Text LevelText;

    public ChallengeLevel ChallengeLevel { get; set; }

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

        Challenge c = FindObjectOfType<ChallengeManager>().CurrentChallenge;

        if (ChallengeLevel != null)
        {
            // Children are looked up by path, so renaming these objects in the hierarchy makes
            // Find return null and this line throw.
            transform.Find("Image/Boosts/Boost1").GetComponent<BoostIcon>().InitBoost();
            transform.Find("Image/Boosts/Boost2").GetComponent<BoostIcon>().InitBoost();
            transform.Find("Image/Boosts/Boost3").GetComponent<BoostIcon>().InitBoost();

            InitObjectives();

            LevelText.text = string.Format(I2.Loc.ScriptLocalization.XToGo, ChallengeLevel.LevelsToGo);

            // For example, DisplayedIndex 1 shows zero completed levels.
            int levelsCompleted = ChallengeLevel.DisplayedIndex - 1;

            int requiredLevelsCount = c.levelPositions.Length;
            GetComponent<ChallengeProgressComponent>().Reset(levelsCompleted, requiredLevelsCount, false);
        }
        else
        {
            OnCloseButtonOrOverlayClicked();
        }
    }

    protected override void CloseWindowInternal()
    {
        if (GameLoop.State == GameState.GameOver)
        {
            BackToMap();
        }

        base.CloseWindowInternal();
    }

    public void Play()
    {
        bool infLives = InitScript.Instance.HasInfiniteLives();

        if (infLives || InitScript.Lifes > 0)
        {
            if (!infLives)
            {
                InitScript.Instance.SpendLife(1);
                Debug.Log("spending life");
            }
            else
            {
                Debug.Log("infinite lives, not spending life");

            }

            MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<FakeLoadingScreenManager>(false).GoToBoard();
            OnCloseButtonOrOverlayClicked();
        }
        else
        {
            MonoBehaviourSingleton<MenuManager>.Instance.DisplayLifeShop();
        }
    }
}
