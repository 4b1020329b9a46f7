// Stand-in for the Unity engine: Animator, Animation and clip data.
using System;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; internal set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class RuntimeAnimatorController : Object
	{
		[SerializeField]
		AnimationClip[] clips = new AnimationClip[0];

		public AnimationClip[] animationClips => clips;
	}

	public sealed class Animator : Behaviour
	{
		[SerializeField]
		RuntimeAnimatorController controller;
		internal string m_State;

		public RuntimeAnimatorController runtimeAnimatorController => controller;
		public void Play(string stateName) => m_State = stateName;
		/// <summary>
		/// Layer and normalizedTime are ignored here; Unity starts the state on that layer at that
		/// time.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) => m_State = stateName;
		public void CrossFade(string stateName, float normalizedTransitionDuration) => m_State = stateName;
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField]
		AnimationClip[] clips = new AnimationClip[0];
		internal string m_Playing;

		public AnimationClip GetClip(string name) => Array.Find(clips, c => c != null && c.name == name);

		public bool Play(string animation)
		{
			if (GetClip(animation) == null)
				return false;
			m_Playing = animation;
			return true;
		}
	}
}
