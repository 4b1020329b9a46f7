// Stand-in for DOTween: the hidden "[DOTween]" behaviour that ticks tweens (the other stand-ins answer on a later frame through it).
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	sealed class DOTweenComponent : MonoBehaviour
	{
		void Update() => DOTween.Update(Time.deltaTime);

		internal static void Later(Action action) => DOTween.Host.StartCoroutine(NextFrame(action));

		static IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}
	}
}
