// Stand-in for DOTween: the tween manager, ticked each frame by a hidden behaviour in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();
		static DOTweenComponent s_Host;

		public static Sequence Sequence() => new Sequence();

		internal static DOTweenComponent Host
		{
			get
			{
				if (s_Host == null)
				{
					foreach (Tween t in s_Tweens)
						t.active = false;
					s_Tweens.Clear();
					var go = new GameObject("[DOTween]");
					s_Host = go.AddComponent<DOTweenComponent>();
					Object.DontDestroyOnLoad(go);
				}
				return s_Host;
			}
		}

		internal static void Play(Tween t)
		{
			_ = Host;
			s_Tweens.Add(t);
		}

		internal static void Adopt(Tween t) => s_Tweens.Remove(t);

		internal static void Kill(Tween t)
		{
			t.active = false;
			s_Tweens.Remove(t);
			(t as Sequence)?.KillChildren();
		}

		internal static int Complete(Object target)
		{
			int n = 0;
			foreach (Tween t in s_Tweens.ToArray())
				if (t.active && t is Tweener tw && tw.target == target)
				{
					t.Complete();
					n++;
				}
			return n;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.active)
					continue;
				try
				{
					if (!t.TargetGone())
						t.Advance(dt);
					if (t.complete || t.TargetGone())
						Kill(t);
				}
				catch (Exception e)
				{
					if (!t.TargetGone())
						Debug.LogError("DOTween error: " + e);
					Kill(t);
				}
			}
		}
	}
}
