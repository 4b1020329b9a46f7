// Stand-in for the Unity engine: Resources, TextAsset and the prefab JSON loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static int s_AsmCount;

		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			Object o = Asset(path, typeof(T));
			return o is T t ? t : o is GameObject g ? g.GetComponent<T>() : null;
		}

		/// <summary>
		/// Unity's non-generic Load returns whatever asset sits at the path, but this stub always
		/// asks for a GameObject, so the file is built as a prefab from its JSON.
		/// </summary>
		public static Object Load(string path) => Asset(path, typeof(GameObject));

		internal static void Clear()
		{
			s_Assets.Clear();
			s_Sprites.Clear();
		}

		internal static Sprite NamedSprite(string name)
		{
			if (!s_Sprites.TryGetValue(name, out Sprite s))
				s_Sprites[name] = s = new Sprite { name = name };
			return s;
		}

		/// <summary>
		/// Only .json and .txt files in a Resources folder beside the binary are found, tried in
		/// that order, whereas Unity resolves the path to any imported asset type in its Resources
		/// folders.
		/// </summary>
		static string FileOf(string path) => new[] { ".json", ".txt" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);

		internal static Object Asset(string path, Type type)
		{
			string file = FileOf(path);
			if (file == null)
				return null;
			if (type == typeof(TextAsset))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			if (!s_Assets.TryGetValue(path, out Object o))
			{
				JObject json = JObject.Parse(File.ReadAllText(file));
				if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
					o = new PrefabBuilder().Build(json, Path.GetFileName(path));
				else
				{
					o = PrefabBuilder.NewAsset(json, type);
					o.name ??= Path.GetFileName(path);
				}
				s_Assets[path] = o;
			}
			return o;
		}

		internal static Type FindType(string name)
		{
			lock (s_Types)
			{
				Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
				if (!s_Types.ContainsKey(name) && asms.Length + Engine.s_Assemblies.Count != s_AsmCount)
				{
					s_AsmCount = asms.Length + Engine.s_Assemblies.Count;
					s_Types.Clear();
					Assembly stubs = typeof(Object).Assembly;
					var order = Engine.s_Assemblies.Concat(asms.Where(a => a != stubs && a.GetReferencedAssemblies().Any(n => n.Name == stubs.GetName().Name)));
					IEnumerable<Type> types = order.SelectMany(Types).Concat(Types(stubs).OrderBy(t => t.Namespace?.StartsWith("UnityEngine") == true ? 0 : 1));
					foreach (Type t in types.Where(typeof(Object).IsAssignableFrom))
					{
						s_Types.TryAdd(t.FullName, t);
						s_Types.TryAdd(t.Name, t);
					}
				}
				return s_Types.TryGetValue(name, out Type r) ? r : throw new Exception("Prefab: unknown type " + name);
			}
		}

		static Type[] Types(Assembly a)
		{
			try
			{
				return a.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null).ToArray();
			}
		}
	}

	class PrefabBuilder
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly List<(object target, MemberInfo member, JToken value)> m_Sets = new List<(object, MemberInfo, JToken)>();
		GameObject m_Root;

		internal GameObject Build(JObject json, string defaultName)
		{
			m_Root = Node(json, null, defaultName);
			foreach ((object target, MemberInfo member, JToken value) in m_Sets)
				SetMember(target, member, Convert(value, MemberType(member)));
			var comps = m_Root.GetComponentsInChildren<Component>(true);
			foreach (Component c in comps)
				Bind(c, 0);
			foreach (Component c in m_Root.GetComponentsInChildren<Component>(true))
				if (c is ISerializationCallbackReceiver r)
					r.OnAfterDeserialize();
			return m_Root;
		}

		GameObject Node(JObject n, Transform parent, string defaultName, GameObject go = null)
		{
			string name = (string)n["name"];
			if (go == null)
			{
				go = n["prefab"] != null ? new PrefabBuilder().Build(Load((string)n["prefab"]), defaultName) : new GameObject(defaultName, false);
				Transform.MakeRect(go);
				go.m_Transform.Attach(parent);
			}
			if (name != null)
				go.name = name;
			if (n["active"] != null)
				go.m_Active = (bool)n["active"];
			foreach (JObject cj in n["components"] ?? new JArray())
			{
				Type type = Resources.FindType((string)cj["type"]);
				Component c = go.GetComponent(type);
				if (c == null && go.m_Components.FirstOrDefault(x => x.GetType().IsAssignableFrom(type) && !(x is Transform)) is Component old)
					c = Replace(old, type);
				c ??= go.AddComponent(type);
				foreach (JProperty p in cj.Properties())
					if (p.Name != "type")
						m_Sets.Add((c, Member(type, p.Name), p.Value));
			}
			var inherited = new List<Transform>(go.m_Transform.m_Children);
			foreach (JObject child in n["children"] ?? new JArray())
			{
				Transform t = child["prefab"] == null ? inherited.Find(x => x.name == (string)child["name"]) : null;
				inherited.Remove(t);
				Node(child, go.m_Transform, "GameObject", t?.m_GameObject);
			}
			return go;
		}

		static JObject Load(string path) => JObject.Parse(File.ReadAllText(Path.Combine(Resources.Root, path + ".json")));

		static Component Replace(Component old, Type type)
		{
			GameObject go = old.m_GameObject;
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			var map = new Dictionary<Object, Object> { [old] = c };
			Cloner.CopyFields(old, c, map);
			go.m_Components[go.m_Components.IndexOf(old)] = c;
			Transform top = go.m_Transform;
			while (top.m_Parent != null)
				top = top.m_Parent;
			foreach (Component x in top.m_GameObject.GetComponentsInChildren<Component>(true))
				Cloner.CopyFields(x, x, map);
			return c;
		}

		static MemberInfo Member(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MemberInfo m = (MemberInfo)t.GetField(name, All) ?? t.GetProperty(name, All);
				if (m is FieldInfo || m is PropertyInfo p && p.GetSetMethod(true) != null)
					return m;
			}
			throw new Exception("Prefab: " + type.Name + " has no field or property " + name);
		}

		static Type MemberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;

		static void SetMember(object target, MemberInfo m, object value)
		{
			if (m is FieldInfo f)
				f.SetValue(target, value);
			else
				((PropertyInfo)m).SetValue(target, value);
		}

		static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		object Convert(JToken tok, Type t)
		{
			if (tok.Type == JTokenType.Null)
				return null;
			if (t.IsEnum)
				return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok) : Enum.ToObject(t, (int)tok);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
			{
				float[] a = tok.ToObject<float[]>();
				float F(int i, float d) => i < a.Length ? a[i] : d;
				return t == typeof(Vector2) ? new Vector2(F(0, 0), F(1, 0)) : t == typeof(Vector3) ? new Vector3(F(0, 0), F(1, 0), F(2, 0)) : (object)new Color(F(0, 0), F(1, 0), F(2, 0), F(3, 1));
			}
			Type e = ElementType(t);
			if (e != null)
			{
				IList list = t.IsArray ? Array.CreateInstance(e, tok.Count()) : (IList)Activator.CreateInstance(t);
				int i = 0;
				foreach (JToken x in tok)
					if (t.IsArray)
						list[i++] = Convert(x, e);
					else
						list.Add(Convert(x, e));
				return list;
			}
			if (t == typeof(AnimationEvent) && tok.Type != JTokenType.Object)
				return new AnimationEvent { time = (float)tok };
			if (tok is JObject jo)
				return Fill(jo, jo["type"] != null ? Resources.FindType((string)jo["type"]) : t);
			if (typeof(Object).IsAssignableFrom(t))
				return Reference((string)tok, t);
			return tok.ToObject(t);
		}

		object Fill(JObject jo, Type t)
		{
			object o = Activator.CreateInstance(t, true);
			foreach (JProperty p in jo.Properties())
				if (p.Name != "type")
				{
					MemberInfo m = Member(t, p.Name);
					SetMember(o, m, Convert(p.Value, MemberType(m)));
				}
			if (o is ISerializationCallbackReceiver r)
				r.OnAfterDeserialize();
			if (o is ScriptableObject)
			{
				Messages.Send(o, "Awake");
				Messages.Send(o, "OnEnable");
			}
			return o;
		}

		internal static Object NewAsset(JObject json, Type t) => (Object)new PrefabBuilder().Convert(json, t);

		object Reference(string s, Type t)
		{
			if (s.StartsWith("@"))
				return Pick(Resources.Asset(s.Substring(1), t), t);
			if (t == typeof(Sprite))
				return Resources.NamedSprite(s);
			if (t == typeof(RuntimeAnimatorController) || typeof(ScriptableObject).IsAssignableFrom(t))
				return Resources.Asset(s, t);
			Transform tr = m_Root == null ? null : s == "" ? m_Root.m_Transform : m_Root.m_Transform.Find(s);
			if (tr == null && t == typeof(Object))
				return Resources.NamedSprite(s);
			if (tr == null)
				throw new Exception("Prefab " + m_Root?.name + ": no object at " + s);
			return Pick(tr.m_GameObject, t == typeof(Object) ? typeof(GameObject) : t);
		}

		static Object Pick(Object asset, Type t)
		{
			if (!(asset is GameObject g) || !typeof(Component).IsAssignableFrom(t))
				return asset;
			return g.GetComponent(t) ?? (t.IsAbstract ? null : g.AddComponent(t));
		}

		void Bind(Component c, int depth)
		{
			if (depth > 3 || c.GetType().Assembly == typeof(Object).Assembly)
				return;
			foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
			{
				Type t = f.FieldType, e = ElementType(t);
				object v = f.GetValue(c);
				if (v != null || f.GetCustomAttributes().Any(a => a.GetType().Name.StartsWith("Inject")))
					continue;
				if (t == typeof(string))
					f.SetValue(c, "");
				else if (e != null)
					f.SetValue(c, t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t));
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && Cloner.IsOwn(t))
					f.SetValue(c, Activator.CreateInstance(t, true));
				else if (f.IsDefined(typeof(HideInInspector)))
					continue;
				else if (t == typeof(Sprite))
					f.SetValue(c, Resources.NamedSprite(f.Name));
				else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				{
					Transform child = c.transform.Find(f.Name);
					if (child == null)
					{
						var g = new GameObject(f.Name, false);
						Transform.MakeRect(g).Attach(c.transform);
						child = g.m_Transform;
					}
					var before = new List<Component>(child.m_GameObject.m_Components);
					Object value = t == typeof(GameObject) ? child.m_GameObject : Pick(child.m_GameObject, t);
					foreach (Component added in child.m_GameObject.m_Components.Except(before))
						Bind(added, depth + 1);
					f.SetValue(c, value);
				}
			}
		}
	}
}
