using System.Collections;
using UnityEngine;

public class FakeLoadingScreenManager : Menu
{
	[SerializeField] private float m_Duration = 1f;

	private bool m_ToBoard;

	// Called as the menu is queued: once it shows, the open level loads behind it.
	public void GoToBoard()
	{
		m_ToBoard = true;
	}

	protected override void OpenWindowInternal()
	{
		base.OpenWindowInternal();
		StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		yield return new WaitForSeconds(m_Duration);
		if (m_ToBoard)
		{
			m_ToBoard = false;
			LevelManager.Instance.LoadLevel(GameData.GetOpenLevelType() == "Memory" ? LevelManager.Mode.Memory : LevelManager.Mode.Default, null, null);
		}
		OnCloseButtonOrOverlayClicked();
	}
}
