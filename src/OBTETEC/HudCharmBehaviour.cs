using UnityEngine;
using Zenject;

namespace OBTETEC
{
	/// <summary>The charm on the HUD: a carousel that spreads out to pick the equipped charm while the level menu is open.</summary>
	public class HudCharmBehaviour : MonoBehaviour
	{
		[Inject] private OBTETEC.Charms.CharmManager i_charmsMgr;
		[SerializeField] private CharmCarouselBehaviour m_carousel;
		[SerializeField] private float m_collapsedRadius = 0;

		void Start()
		{
			m_carousel.OnStopMoving += charm => i_charmsMgr.Equipped = charm;
			ExpandOrCollapse(false);
		}

		public void ExpandOrCollapse(bool expand)
		{
			m_carousel.Interactable = expand;
			m_carousel.RadiusMultiplier = expand ? 1 : m_collapsedRadius;
		}
	}
}
