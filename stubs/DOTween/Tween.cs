// Stand-in for DOTween: the base of tweens and sequences (loops, callbacks, playback over simulated time).
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// This stub knows five eases; DOTween's Ease enum has many more, such as InQuad and InOutSine.
	/// </summary>
	public enum Ease { Linear, OutQuad, OutBack, InBack, OutExpo }

	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool relative, active = true, started, complete;
		internal TweenCallback onComplete, onStepComplete;
		float m_Position;
		int m_DoneLoops;

		internal float FullDuration => duration * loops;

		internal abstract void Startup();
		internal abstract void Apply(float time);
		internal abstract bool TargetGone();

		public YieldInstruction WaitForCompletion()
		{
			return DOTween.Host.StartCoroutine(WaitWhileAlive());
		}

		IEnumerator WaitWhileAlive()
		{
			while (active && !complete)
				yield return null;
		}

		internal void Goto(float position)
		{
			Start();
			m_Position = Math.Min(position, FullDuration);
			int done = m_Position >= FullDuration ? loops : (int)(m_Position / duration);
			while (m_DoneLoops < done)
			{
				RenderLoop(m_DoneLoops++, duration);
				Fire(onStepComplete);
			}
			if (m_DoneLoops < loops)
				RenderLoop(m_DoneLoops, m_Position - m_DoneLoops * duration);
			else
				Finish();
		}

		internal void Advance(float dt) => Goto(m_Position + dt);

		internal void Render(float position)
		{
			Start();
			int loop = duration > 0 ? Math.Min((int)(position / duration), loops - 1) : loops - 1;
			RenderLoop(loop, Math.Min(position - loop * duration, duration));
		}

		internal void Complete()
		{
			Render(FullDuration);
			Finish();
			DOTween.Kill(this);
		}

		void Start()
		{
			if (!started)
			{
				started = true;
				Startup();
			}
		}

		void Finish()
		{
			if (!complete)
			{
				complete = true;
				Fire(onComplete);
			}
		}

		void RenderLoop(int loop, float time) => Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - time : time);

		internal static void Fire(TweenCallback callback)
		{
			try
			{
				callback?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogError("DOTween callback error: " + e);
			}
		}
	}
}
