/*
 * Holds a BlockSpace and destroys its own GameObject when OnFinished is called.
 */
using UnityEngine;
using OBTETEC;

public class BoostAnimation : MonoBehaviour {

	public BlockSpace BlockSpace;

	public void ShowEffect()
	{
	}

	public void OnFinished(BoostType boostType)
	{
		Destroy(gameObject);
	}
}
