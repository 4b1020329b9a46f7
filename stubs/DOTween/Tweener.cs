// Stand-in for DOTween: a tween of one value of a target (read on startup, eased, relative, from, punch).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public sealed class Tweener : Tween
	{
		internal readonly Object target;
		readonly Func<Vector3> m_Get;
		readonly Action<Vector3> m_Set;
		readonly Vector3 m_End;
		readonly bool m_Punch;
		Vector3 m_From, m_To;
		bool m_IsFrom;

		internal Tweener(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool punch = false)
		{
			this.target = target;
			m_Get = get;
			m_Set = set;
			m_End = end;
			m_Punch = punch;
			this.duration = duration;
			DOTween.Play(this);
		}

		internal void From()
		{
			m_IsFrom = true;
			m_To = m_Get();
			m_From = m_End;
			m_Set(m_From);
		}

		internal override void Startup()
		{
			if (m_IsFrom)
				return;
			m_From = m_Get();
			m_To = relative ? m_From + m_End : m_End;
		}

		internal override void Apply(float time)
		{
			float f = Evaluate(duration > 0 ? time / duration : 1);
			m_Set(m_Punch ? m_From + m_End * (Mathf.Sin(f * Mathf.PI * 10) * (1 - f)) : m_From + (m_To - m_From) * f);
		}

		internal override bool TargetGone() => target == null;

		float Evaluate(float t)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.OutBack:
					t -= 1;
					return t * t * ((s + 1) * t + s) + 1;
				case Ease.InBack:
					return t * t * ((s + 1) * t - s);
				case Ease.OutExpo:
					return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
				default:
					return -t * (t - 2);
			}
		}
	}
}
