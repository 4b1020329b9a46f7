using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace OBTETEC.Charms
{
	public class CharmManager
	{
		[Inject] private List<Charm> i_charms;

		// The equipped charm is saved by name; none is equipped until the player picks one.
		public Charm Equipped
		{
			get { return i_charms.FirstOrDefault(c => c.GetName() == PlayerPrefs.GetString("EquippedCharm")); }
			set { PlayerPrefs.SetString("EquippedCharm", value.GetName()); }
		}

		// Both lists keep the data order, so the carousel can match them by index.
		public IEnumerable<Charm> ListUnlockedCharms(int lastUnlockedLevel = int.MaxValue)
		{
			return i_charms.Where(c => c.IsUnlockedIfPlayerReached(lastUnlockedLevel));
		}
	}
}
