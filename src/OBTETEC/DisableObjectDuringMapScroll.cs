/*
 * Hides the target object while the WorldMapScrolling found in the scene reports that it is
 * scrolling, and shows it again when scrolling stops. It listens only while enabled.
 */
using UnityEngine;

namespace OBTETEC
{
	public class DisableObjectDuringMapScroll : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_Target;
		private WorldMapScrolling ms;
		void OnEnable()
		{
			ms = FindObjectOfType<WorldMapScrolling>();
			if(ms)
			{
				ms.OnScrollChange += HandleOnScrollChange;
			}
		}

		void OnDisable()
		{
			if(ms)
			{
				ms.OnScrollChange -= HandleOnScrollChange;
			}
		}

		void HandleOnScrollChange(bool scrolling)
		{
			m_Target.SetActive(!scrolling);
		}
	}
}
