/*
 * Pause menu for challenge levels: it stacks the challenge variant and labels it with the
 * challenge's displayed index.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MenuPauseChallenge : MenuPause
{
    public ChallengeLevel ChallengeLevel { get; set; }

    public override void OnPause() 
    {
        _sfxManager.PlayClick();
        MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<MenuPauseChallenge>();
        // Fills the label from ChallengeLevel, which must be set before this call.
        m_Level.text = string.Format(I2.Loc.ScriptLocalization.ChallengeX, ChallengeLevel.DisplayedIndex);
    }
}
