// Stand-in for Zenject: the scene context (installs, injects the scene and the bound instances, initializes).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
	public class SceneContext : MonoBehaviour
	{
		public List<MonoInstaller> Installers = new List<MonoInstaller>();

		public DiContainer Container { get; } = new DiContainer();

		/// <summary>
		/// Must be called by hand here, whereas Zenject's SceneContext installs and injects on its
		/// own when it awakes.
		/// </summary>
		public void Run()
		{
			List<MonoBehaviour> scene = SceneManager.GetActiveScene().GetRootGameObjects()
				.SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
			foreach (MonoInstaller installer in Installers.Count > 0 ? Installers : scene.OfType<MonoInstaller>().ToList())
				installer.Install(Container);
			var done = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (object o in scene.Concat(Container.bindings.Select(b => b.Instance).Where(i => i != null).ToList()))
				if (done.Add(o))
					Container.Inject(o);
			foreach (IInitializable i in Container.All(typeof(IInitializable), null))
				i.Initialize();
		}
	}
}
