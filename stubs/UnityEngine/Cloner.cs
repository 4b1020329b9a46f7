// Stand-in for the Unity engine: Instantiate (hierarchy clone, serialized field copy, reference remap).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		internal static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = Build(src, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component)
					CopyFields(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is GameObject g)
					g.m_InScene = true;
			Transform t = root.m_Transform;
			t.Attach(parent);
			if (parent == null || worldStays)
			{
				t.position = src.transform.position;
				t.rotation = src.transform.rotation;
			}
			place?.Invoke(t);
			// OnAfterDeserialize runs on every copy here, but OnBeforeSerialize is never called on
			// the originals, unlike Unity, which calls it before copying.
			foreach (Object o in map.Values)
				if (o is ISerializationCallbackReceiver r)
					r.OnAfterDeserialize();
			root.SyncTree();
			return map[original];
		}

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { m_Active = src.m_Active };
			map[src] = go;
			map[src.m_Transform] = src.m_Transform is RectTransform ? Transform.MakeRect(go) : go.m_Transform;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				var c = (Component)Activator.CreateInstance(src.m_Components[i].GetType(), true);
				c.m_GameObject = go;
				go.m_Components.Add(c);
				map[src.m_Components[i]] = c;
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				Transform ct = Build(child.m_GameObject, map).m_Transform;
				ct.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(ct);
			}
			return go;
		}

		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out FieldInfo[] fs))
					return fs;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
							list.Add(f);
				return s_Fields[type] = list.ToArray();
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = CopyValue(f.GetValue(from), f.FieldType, map, depth);
				if (v != Skip)
					f.SetValue(to, v);
			}
		}

		internal static bool IsOwn(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && t.Namespace?.StartsWith("System") != true
			&& (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);

		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			// A null custom class field stays null here, whereas Unity's serializer gives the copy
			// a new instance.
			if (v == null || v is string || t.IsPrimitive || t.IsEnum)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out Object m) ? m : v;
			if (t.IsArray)
			{
				var a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					r.Add(CopyValue(e, t.GetGenericArguments()[0], map, depth));
				return r;
			}
			// Nested own objects deeper than 8 levels are skipped, leaving the field as the new
			// instance's constructor set it; Unity's serialization depth limit is 10.
			if (!IsOwn(t) || depth > 8)
				return t.IsValueType ? v : Skip;
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
