// Stand-in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_Until;
		internal int m_Frame;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;

		public void Reset()
		{
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_Seconds;
		float m_Until = -1;

		public WaitForSecondsRealtime(float seconds)
		{
			m_Seconds = seconds;
		}

		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0)
					m_Until = Time.realtimeSinceStartup + m_Seconds;
				if (Time.realtimeSinceStartup < m_Until)
					return true;
				m_Until = -1;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting => m_Predicate();
	}

	static class Coroutines
	{
		internal static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(routine);
			s_All.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c == null)
				return;
			c.m_Done = true;
			s_All.Remove(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (c.m_Owner == (object)owner)
					Stop(c);
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more = false;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.LogException(e);
					Stop(c);
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator e2)
				{
					c.m_Stack.Push(e2);
					continue;
				}
				c.m_Wait = y;
				c.m_Frame = Engine.Frame;
				if (y is WaitForSeconds w)
					c.m_Until = Time.time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			Stop(c);
			foreach (Coroutine w in s_All.ToArray())
				if (w.m_Wait == c && !w.m_Done)
					Advance(w);
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in s_All.ToArray())
				if (!c.m_Done && Ready(c, endOfFrame))
					Advance(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (endOfFrame || w is WaitForEndOfFrame)
				return endOfFrame && w is WaitForEndOfFrame;
			if (c.m_Frame >= Engine.Frame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= c.m_Until - 1e-5f;
			if (w is Coroutine n)
				return n.m_Done;
			return true;
		}
	}
}
