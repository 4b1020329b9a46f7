// Stand-in for the Unity engine: the one scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => "Main";

		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			foreach (Transform t in Engine.s_Roots)
				list.Add(t.gameObject);
			return list.ToArray();
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene();
	}
}
