/*
 * Queues charms that levelled up and shows one each time it opens. When it opens, it peeks the
 * head and marks it shown. The head is only dequeued on close, which queues the menu again while
 * charms remain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBTETEC.Charms
{
	/// <summary>Shows each levelled-up charm's card in turn, the new level's peg glowing.</summary>
	public class MenuCharmsUpgrade : Menu
	{
		[SerializeField] private CharmCardBehaviour m_card;

		private readonly Queue<(Charm charm, bool glow)> m_queue = new Queue<(Charm, bool)>();

		public void QueueUpgradedCharm(Charm charm, bool glowNewLevel)
		{
			m_queue.Enqueue((charm, glowNewLevel));
		}

		public void QueueMenuIfCharmsQueued()
		{
			// Nothing is queued when the queue is empty, because opening then would make Peek
			// throw.
			if (m_queue.Count > 0)
				MenuManager.Instance.QueueMenu<MenuCharmsUpgrade>();
		}

		protected override void OpenWindowInternal()
		{
			base.OpenWindowInternal();
			var (charm, glow) = m_queue.Peek();
			charm.HasBeenShownToUser = true;
			m_card.Initialize(charm);
			m_card.RefreshLevel(charm, glow);
		}

		protected override void CloseWindowInternal()
		{
			base.CloseWindowInternal();
			m_queue.Dequeue();
			QueueMenuIfCharmsQueued();
		}
	}
}
