/*
 * Base of the game-over menus. OnLose queues the subclass's menu only when the open level's type
 * equals m_LevelType. Each opening clears retry and shows the open level's number.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MenuFailed : Menu
{
	[SerializeField] protected Text m_Level;
	// The open level type ("Memory", "Challenge") whose game over this menu answers.
	[SerializeField] private string m_LevelType;

	protected bool retry;

	protected abstract void QueueMenu();

	public void OnLose()
	{
		if (GameData.GetOpenLevelType() == m_LevelType)
		{
			QueueMenu();
		}
	}

	protected override void OpenWindowInternal()
	{
		base.OpenWindowInternal();
		retry = false;
		m_CurrentLevel = GameData.GetOpenLevel();
		m_Level.text = string.Format(I2.Loc.ScriptLocalization.LevelX, m_CurrentLevel);
	}

	public void Retry()
	{
		retry = true;
		OnCloseButtonOrOverlayClicked();
	}
}
