// Stand-in for DOTween: a timeline of tweens, intervals and callbacks, played linearly.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween, TweenCallback callback)> m_Items = new List<(float, Tween, TweenCallback)>();
		internal float lastAt;
		float m_Time = -1;

		internal Sequence()
		{
			DOTween.Play(this);
		}

		internal void Add(float at, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				DOTween.Adopt(tween);
				duration = Math.Max(duration, at + tween.FullDuration);
				lastAt = at;
			}
			m_Items.Add((at, tween, callback));
		}

		internal override void Startup()
		{
		}

		internal override void Apply(float time)
		{
			bool forward = time >= m_Time;
			foreach (var (at, tween, callback) in m_Items)
			{
				if (tween == null)
				{
					if (forward && m_Time < at && at <= time)
						Fire(callback);
				}
				else if (forward)
				{
					if (time >= at)
						tween.Goto(time - at);
				}
				else if (tween.started)
					tween.Render(Math.Clamp(time - at, 0, tween.FullDuration));
			}
			m_Time = time;
		}

		internal override bool TargetGone() => m_Items.Exists(i => i.tween != null && i.tween.TargetGone());

		internal void KillChildren()
		{
			foreach (var item in m_Items)
				if (item.tween != null)
					DOTween.Kill(item.tween);
		}
	}
}
