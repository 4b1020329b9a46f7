using UnityEngine;
using Zenject;

public class GameInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		// board
		// flow
		// rewards
		// shop
		// social
	}
}
