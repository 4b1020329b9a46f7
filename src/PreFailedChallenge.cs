/*
 * Pre-lose screen for challenges. It queues the challenge variant of PreFailed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreFailedChallenge : PreFailed
{
    #region Public Functions
    public override void OnPreLose()
	{
        MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<PreFailedChallenge>(false);
	}
    #endregion
}
