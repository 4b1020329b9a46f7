using UnityEngine;
using UnityEngine.UI;

public class ChallengeProgressComponent : MonoBehaviour
{
	[SerializeField] private Text m_Progress;
	[SerializeField] private Image m_Bar;
	// Shown on the failed menu: the step that was lost.
	[SerializeField] private GameObject m_Failed;

	public void Reset(int levelsCompleted, int required, bool failed)
	{
		m_Progress.text = levelsCompleted + "/" + required;
		m_Bar.fillAmount = (float)levelsCompleted / required;
		m_Failed.SetActive(failed);
	}
}
