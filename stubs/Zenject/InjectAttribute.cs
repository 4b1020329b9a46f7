// Stand-in for Zenject: the [Inject] field attribute and the IInitializable interface.
using System;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class InjectAttribute : Attribute
	{
		public object Id;
	}

	public interface IInitializable
	{
		void Initialize();
	}
}
