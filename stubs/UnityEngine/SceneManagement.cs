// Stand-in for the Unity engine: the one scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => "Main";

		public GameObject[] GetRootGameObjects() => Engine.Roots.ToArray();
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene();
	}
}
