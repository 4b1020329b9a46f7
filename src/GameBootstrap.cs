/*
 * Runs when the game loads. It resets the game loop and makes one instance of each prefab path
 * listed in the Scene resource. It then adds a scene context with GameInstaller and runs it, and
 * only after that activates the instances.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

public static class GameBootstrap
{
	// The roots are made inactive, so that nothing wakes before the scene context has injected it.
	[RuntimeInitializeOnLoadMethod]
	private static void StartGame()
	{
		OBTETEC.GameLoop.Reset();
		List<GameObject> roots = new List<GameObject>();
		foreach (string path in JsonConvert.DeserializeObject<string[]>(Resources.Load<TextAsset>("Scene").text))
		{
			GameObject prefab = (GameObject)Resources.Load(path);
			// The prefab is switched off so the copy is made inactive, then switched back on so
			// the asset itself is left as it was.
			prefab.SetActive(false);
			GameObject root = Object.Instantiate(prefab);
			// Copying the prefab's name keeps the "(Clone)" suffix off the root's name.
			root.name = prefab.name;
			roots.Add(root);
			prefab.SetActive(true);
		}
		GameObject context = new GameObject("SceneContext");
		context.AddComponent<GameInstaller>();
		context.AddComponent<SceneContext>().Run();
		foreach (GameObject root in roots)
		{
			root.SetActive(true);
		}
	}
}
