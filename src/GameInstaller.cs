/*
 * Zenject installer. It binds the first scene instance of each listed component, and every
 * CanvasLayerModifier with its GameObject name as id. It also binds the charm list read from the
 * Charms resource, and each loot entry from the Loot resource with its rarity as id. Finally it
 * binds one shared instance each of CharmManager, LootManager and OneShotOfferManager.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OBTETEC;
using OBTETEC.Charms;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class GameInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		// First() throws when the scene holds no such component.
		Container.BindInstance(InScene<CatAnimController>().First());
		Container.BindInstance(InScene<FXManager>().First());
		Container.BindInstance(InScene<SFXManager>().First());
		Container.BindInstance(InScene<StarInventory>().First());
		Container.BindInstance(InScene<StarChestView>().First());
		Container.BindInstance(InScene<StarChestPopupView>().First());
		Container.BindInstance(InScene<HudCharmBehaviour>().First());
		Container.BindInstance(InScene<SpriteDatabase>().First());
		foreach (CanvasLayerModifier modifier in InScene<CanvasLayerModifier>())
		{
			// Injection points ask for a modifier by its GameObject name.
			Container.BindInstance(modifier).WithId(modifier.name);
		}

		Container.BindInstance(JsonConvert.DeserializeObject<List<Charm>>(Resources.Load<TextAsset>("Charms").text));
		Container.Bind<CharmManager>().AsSingle();
		Container.Bind<LootManager>().AsSingle();
		// Auto type handling lets a loot entry's JSON name a concrete subtype of Loot where it
		// differs from the declared type.
		JsonSerializerSettings typed = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
		foreach (KeyValuePair<Rarity, Loot[]> pool in JsonConvert.DeserializeObject<Dictionary<Rarity, Loot[]>>(Resources.Load<TextAsset>("Loot").text, typed))
		{
			foreach (Loot loot in pool.Value)
			{
				// Several loot instances can share one rarity id.
				Container.BindInstance(loot).WithId(pool.Key);
			}
		}
		// The offer manager is bound under its own type and under every interface it implements,
		// all resolving to one instance.
		Container.BindInterfacesAndSelfTo<OneShotOfferManager>().AsSingle();
	}

	// The scene's roots are still inactive while installing, so scene objects are looked up among inactive ones too.
	private static IEnumerable<T> InScene<T>() where T : Component
	{
		// The true argument includes inactive children.
		return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<T>(true));
	}
}
