/// <summary>
/// Two skin kinds, numbered 0 and 1 in declared order.
/// </summary>
public enum SkinType
{
	Normal,
	Premium
}
