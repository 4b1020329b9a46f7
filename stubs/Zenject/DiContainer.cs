// Stand-in for Zenject: the container (bindings by type and id, lazy singles, field injection through base classes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
	public class DiContainer
	{
		internal sealed class Binding
		{
			public Type[] Contracts;
			public Type Concrete;
			public object Id, Instance;
		}

		static readonly Dictionary<Type, List<(FieldInfo, InjectAttribute)>> s_Fields = new Dictionary<Type, List<(FieldInfo, InjectAttribute)>>();
		internal readonly List<Binding> bindings = new List<Binding>();

		public Binder<T> Bind<T>() => Add<T>(typeof(T));

		public Binder<T> BindInstance<T>(T instance) => Add<T>(typeof(T)).FromInstance(instance);

		public Binder<T> BindInterfacesAndSelfTo<T>() => Add<T>(typeof(T).GetInterfaces().Append(typeof(T)).ToArray());

		Binder<T> Add<T>(params Type[] contracts)
		{
			var b = new Binding { Contracts = contracts, Concrete = typeof(T) };
			bindings.Add(b);
			return new Binder<T>(b);
		}

		public void Inject(object target)
		{
			Type type = target.GetType();
			if (!s_Fields.TryGetValue(type, out var fields))
			{
				fields = new List<(FieldInfo, InjectAttribute)>();
				for (Type t = type; t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetCustomAttribute<InjectAttribute>() is InjectAttribute a)
							fields.Add((f, a));
				s_Fields[type] = fields;
			}
			foreach (var (f, a) in fields)
				f.SetValue(target, Resolve(f.FieldType, a.Id, f.DeclaringType.Name + "." + f.Name));
		}

		internal object Get(Binding b)
		{
			if (b.Instance == null)
			{
				b.Instance = Activator.CreateInstance(b.Concrete);
				Inject(b.Instance);
			}
			return b.Instance;
		}

		internal List<object> All(Type contract, object id) =>
			bindings.Where(b => b.Contracts.Contains(contract) && Equals(b.Id, id)).Select(Get).Distinct(ReferenceEqualityComparer.Instance).ToList();

		/// <summary>
		/// When several bindings match, the first one is returned here, whereas Zenject throws when
		/// a single value has more than one match.
		/// </summary>
		object Resolve(Type type, object id, string site)
		{
			List<object> found = All(type, id);
			if (found.Count > 0)
				return found[0];
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element == null)
				throw new InvalidOperationException("Zenject: unable to resolve " + type.Name + (id != null ? " with id " + id : "") + " for " + site);
			found = All(element, id);
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(element, found.Count);
				for (int i = 0; i < found.Count; i++)
					array.SetValue(found[i], i);
				return array;
			}
			var list = (IList)Activator.CreateInstance(type);
			found.ForEach(o => list.Add(o));
			return list;
		}
	}

	public sealed class Binder<T>
	{
		readonly DiContainer.Binding m_Binding;

		internal Binder(DiContainer.Binding binding)
		{
			m_Binding = binding;
		}

		public Binder<T> WithId(object id)
		{
			m_Binding.Id = id;
			return this;
		}

		public Binder<T> FromInstance(T instance)
		{
			m_Binding.Instance = instance;
			return this;
		}

		/// <summary>
		/// Changes nothing here, because Get already reuses one instance for each binding, whereas
		/// in Zenject AsSingle is what makes that instance shared.
		/// </summary>
		public Binder<T> AsSingle() => this;
	}
}
