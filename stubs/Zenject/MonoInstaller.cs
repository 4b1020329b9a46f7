// Stand-in for Zenject: the base of the game's installers.
using UnityEngine;

namespace Zenject
{
	public class MonoInstaller : MonoBehaviour
	{
		protected DiContainer Container;

		public virtual void InstallBindings()
		{
		}

		internal void Install(DiContainer container)
		{
			Container = container;
			InstallBindings();
		}
	}
}
