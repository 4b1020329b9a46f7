using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class GameInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		// board
		Container.BindInstance(InScene<CatAnimController>());
		Container.BindInstance(InScene<FXManager>());
		Container.BindInstance(InScene<SFXManager>());
		// flow
		// rewards
		Container.BindInstance(InScene<StarInventory>());
		Container.BindInstance(InScene<StarChestView>());
		Container.BindInstance(InScene<StarChestPopupView>());
		Container.BindInstance(InScene<OBTETEC.HudCharmBehaviour>());
		Container.BindInstance(InScene<SpriteDatabase>());
		var json = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto };
		Container.BindInstance(Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<OBTETEC.Charms.Charm>>(Resources.Load<TextAsset>("Charms").text));
		Container.Bind<OBTETEC.Charms.CharmManager>().AsSingle();
		Container.Bind<LootManager>().AsSingle();
		foreach (var pool in Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<Rarity, Loot[]>>(Resources.Load<TextAsset>("Loot").text, json))
			foreach (Loot loot in pool.Value)
				Container.BindInstance(loot).WithId(pool.Key);
		// shop
		foreach (CanvasLayerModifier modifier in SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<CanvasLayerModifier>(true)))
			Container.BindInstance(modifier).WithId(modifier.name);
		Container.BindInterfacesAndSelfTo<OneShotOfferManager>().AsSingle();
		// social
	}

	// The scene's roots are still inactive while installing, so scene objects are looked up among inactive ones too.
	private static T InScene<T>() where T : Component
	{
		return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<T>(true)).First();
	}
}
