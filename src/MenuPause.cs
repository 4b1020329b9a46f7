/*
 * Pause menu for a level. The open step resets the return-to-map choice and shows the open level,
 * and the close step either returns to the map or sets the game loop back to Playing, depending on
 * which button closed it.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuPause : Menu
{
    [SerializeField] protected Text m_Level = null;

    bool m_BackToMap;

    public virtual void OnPause()
    {
        // Plays the click sound, then stacks this pause menu through the menu manager singleton.
        _sfxManager.PlayClick();
		MonoBehaviourSingleton<MenuManager>.Instance.StackMenu<MenuPause>();
	}

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

        // Cleared on every open so a return-to-map choice from an earlier pause does not carry
        // over.
        m_BackToMap = false;

        if (m_Level != null)
        {
            m_Level.text = string.Format(I2.Loc.ScriptLocalization.LevelX, GameData.GetOpenLevel());
        }
    }

    protected override void CloseWindowInternal()
    {
        if(m_BackToMap)
        {
            BackToMap();
        }
        else
        {
            OBTETEC.GameLoop.State = GameState.Playing;
        }
        
        base.CloseWindowInternal();
    }

    public void ResumeGame()
    {
        OnCloseButtonOrOverlayClicked();
    }

    public void ReturnToMap()
    {
        // The flag is set before closing so that CloseWindowInternal reads it and goes back to the
        // map.
        m_BackToMap = true;

        OnCloseButtonOrOverlayClicked();
    }
}
