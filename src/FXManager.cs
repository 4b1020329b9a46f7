using System.Collections;
using UnityEngine;

/// <summary>Spawns an effect from FXDatabase's templates at a world position; it removes itself after its lifetime.</summary>
public class FXManager : MonoBehaviour
{
	public GameObject Play(FX _Effect, Vector3 _WorldPos)
	{
		FXDatabase database = MonoBehaviourSingleton<FXDatabase>.Instance;
		GameObject fx = Instantiate(database.Get(_Effect), transform);
		fx.name = _Effect.ToString();
		fx.transform.position = _WorldPos;
		fx.SetActive(true);
		StartCoroutine(DestroyLater(fx, database.Lifetime));
		return fx;
	}

	private IEnumerator DestroyLater(GameObject _Fx, float _Delay)
	{
		yield return new WaitForSeconds(_Delay);
		Destroy(_Fx);
	}
}
