// Stand-in for the Unity engine: Object, Component, Behaviour, MonoBehaviour, ScriptableObject and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_Destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// The type is shown by its short name here, while Unity's text uses the full name with the
		/// namespace, as in "Cube (UnityEngine.Transform)".
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) => Engine.Destroy(o);

		/// <summary>
		/// Does nothing in this stub; in Unity the object is moved so that it survives later scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
			(T)Cloner.Clone(original, parent, true, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject root in Engine.Roots)
				if (root.GetComponentInChildren<T>() is T found)
					return found;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_OnEnabled, m_Started, m_Dying;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		internal virtual bool IsOn => true;

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

		internal void Sync()
		{
			GameObject go = m_GameObject;
			if (m_Destroyed || !go.m_InScene)
				return;
			if (!m_Awoken && !m_Dying && go.activeInHierarchy)
			{
				m_Awoken = true;
				Messages.Send(this, "Awake");
			}
			bool want = m_Awoken && go.activeInHierarchy && IsOn && !m_Dying;
			if (want != m_OnEnabled)
			{
				m_OnEnabled = want;
				Messages.Send(this, want ? "OnEnable" : "OnDisable");
			}
			if (!go.activeInHierarchy && this is MonoBehaviour mb)
				Coroutines.StopAll(mb);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		internal override bool IsOn => m_Enabled;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Sync();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
		public void StopAllCoroutines() => Coroutines.StopAll(this);
		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object
	{
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name, withArg), out MethodInfo m))
					return m;
				for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (c.Name == name && (c.GetParameters().Length == 0 || withArg && c.GetParameters().Length == 1))
						{
							m = c;
							break;
						}
				return s_Cache[(type, name, withArg)] = m;
			}
		}

		internal static bool Send(object target, string name, bool withArg = false, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name, withArg);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
			try
			{
				// A message method that returns IEnumerator runs as a coroutine, as in Unity.
				if (m.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour mb)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Engine.LogException(e.InnerException);
			}
			return true;
		}

		static object Convert(object v, Type t)
		{
			if (v == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (!(v is string s) || t == typeof(string) || t == typeof(object))
				return v;
			return t.IsEnum ? Enum.Parse(t, s) : typeof(IConvertible).IsAssignableFrom(t) ? System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture) : Newtonsoft.Json.JsonConvert.DeserializeObject(s, t);
		}
	}
}
