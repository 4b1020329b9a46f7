// Stand-in for the Unity engine: the host API (start, frames, input, find, click, send, screen print, reset).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<Transform> s_Roots = new List<Transform>();
		static readonly List<Object> s_Doomed = new List<Object>();
		internal static readonly List<Assembly> s_Assemblies = new List<Assembly>();

		public static readonly List<Exception> Errors = new List<Exception>();
		public static int Frame { get; private set; }

		internal static IEnumerable<GameObject> Roots => s_Roots.ToArray().Select(t => t.gameObject);
		internal static List<Transform> RootTransforms(bool inScene) => inScene ? s_Roots : new List<Transform>();

		public static void Start(params Assembly[] asms)
		{
			s_Assemblies.AddRange(asms.Except(s_Assemblies));
			foreach (Assembly a in asms)
				foreach (Type t in a.GetTypes())
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
							try
							{
								m.Invoke(null, null);
							}
							catch (TargetInvocationException e)
							{
								ExceptionDispatchInfo.Capture(e.InnerException).Throw();
							}
		}

		public static void Step(float dt = 0.02f)
		{
			Frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			Input.NextFrame();
			var all = new List<MonoBehaviour>();
			foreach (GameObject root in Roots)
				all.AddRange(root.GetComponentsInChildren<MonoBehaviour>(false));
			foreach (MonoBehaviour b in all)
				if (b.m_OnEnabled && !b.m_Started && !b.m_Destroyed)
				{
					b.m_Started = true;
					Messages.Send(b, "Start");
				}
			Call(all, "Update");
			WWW.WaitPending();
			Coroutines.Resume(false);
			Call(all, "LateUpdate");
			Coroutines.Resume(true);
			while (s_Doomed.Count > 0)
			{
				Object[] doomed = s_Doomed.ToArray();
				s_Doomed.Clear();
				foreach (Object o in doomed)
					DestroyNow(o);
			}
		}

		static void Call(List<MonoBehaviour> all, string message)
		{
			foreach (MonoBehaviour b in all)
				if (b.m_OnEnabled && b.m_Started && !b.m_Destroyed)
					Messages.Send(b, message);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 0.02f)
				Step();
		}

		public static void MouseDown() => Input.s_NextDown = true;
		public static void MouseUp() => Input.s_NextUp = true;
		public static void Key(KeyCode k) => Input.s_NextKey = k;
		public static void Pointer(Vector3 screenPos) => Input.mousePosition = screenPos;

		public static GameObject Find(string path)
		{
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (Transform r in s_Roots)
				if (r.name == first)
				{
					Transform t = slash < 0 ? r : r.Find(path.Substring(slash + 1));
					if (t != null)
						return t.gameObject;
				}
			return null;
		}

		public static bool Click(string path)
		{
			GameObject go = Find(path);
			Button b = go != null && go.activeInHierarchy ? go.GetComponent<Button>() : null;
			if (b == null || !b.enabled || !b.interactable)
				return false;
			b.onClick.Invoke();
			return true;
		}

		public static void Send(string path, string method, string arg = null)
		{
			GameObject go = Find(path);
			if (go == null)
				Debug.LogError("Engine.Send: no object at " + path);
			else
				go.SendMessage(method, arg);
		}

		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (Transform r in s_Roots)
				Print(r, 0, sb);
			return sb.ToString();
		}

		static void Print(Transform t, int depth, StringBuilder sb)
		{
			GameObject go = t.gameObject;
			if (!go.m_Active || depth == 0 && go.name.StartsWith("["))
				return;
			sb.Append(' ', depth * 2).Append(go.name);
			if (go.GetComponent<Text>() is Text text && text.enabled)
				sb.Append(" \"").Append(text.text).Append('"');
			if (go.GetComponent<Image>() is Image img && img.enabled && img.sprite != null)
				sb.Append(" [").Append(img.sprite.name).Append(']');
			if (go.GetComponent<Button>() is Button b)
				sb.Append(b.enabled && b.interactable ? " (button)" : " (button, disabled)");
			sb.Append('\n');
			foreach (Transform c in t.m_Children)
				Print(c, depth + 1, sb);
		}

		public static void Reset()
		{
			foreach (Transform r in s_Roots.ToArray())
				DestroyNow(r.gameObject);
			s_Roots.Clear();
			s_Doomed.Clear();
			Coroutines.s_All.Clear();
			Resources.Clear();
			WWW.WaitPending();
			PlayerPrefs.Clear();
			Random.InitState(0);
			Input.NextFrame();
			Input.NextFrame();
			Input.mousePosition = Vector3.zero;
			Time.time = Time.deltaTime = 0;
			Frame = 0;
			Errors.Clear();
		}

		internal static void LogException(Exception e)
		{
			Errors.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !s_Doomed.Contains(o))
				s_Doomed.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o == null)
				return;
			GameObject go = o as GameObject, owner = go ?? (o as Component)?.m_GameObject;
			bool isGo = go is object;
			// A Transform, or an object outside the scene, is skipped here without any message;
			// Unity logs an error when asked to destroy a Transform component.
			if (owner is object && !owner.m_InScene || o is Transform)
				return;
			var comps = new List<Component>();
			if (isGo)
				comps.AddRange(go.GetComponentsInChildren<Component>(true));
			else if (o is Component c0)
				comps.Add(c0);
			foreach (Component c in comps)
			{
				c.m_Dying = true;
				c.Sync();
			}
			foreach (Component c in comps)
				if (c.m_Awoken)
					Messages.Send(c, "OnDestroy");
			foreach (Component c in comps)
			{
				if (isGo)
					c.m_Destroyed = c.m_GameObject.m_Destroyed = true;
				if (c is MonoBehaviour mb)
					Coroutines.StopAll(mb);
			}
			if (isGo)
			{
				Transform tr = go.m_Transform;
				(tr.m_Parent != null ? tr.m_Parent.m_Children : s_Roots).Remove(tr);
				tr.m_Parent = null;
				foreach (Component c in comps)
					c.m_GameObject.m_InScene = false;
			}
			else if (owner is object)
				owner.m_Components.Remove((Component)o);
			o.m_Destroyed = true;
		}
	}
}
