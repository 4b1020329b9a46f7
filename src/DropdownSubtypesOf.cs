/// <summary>
/// Property attribute carrying a base type, set through its constructor.
/// </summary>
public class DropdownSubtypesOf : UnityEngine.PropertyAttribute
{
	public DropdownSubtypesOf(System.Type baseType)
	{
		BaseType = baseType;
	}

	public System.Type BaseType {get; private set;}
}
