/*
 * A mutable struct holding two values of one type, First and Second.
 */
namespace Utils
{
public struct Pair<T>
{
	public T First;
	public T Second;

	public Pair(T _First, T _Second)
	{
		First = _First;
		Second = _Second;
	}
}
}
