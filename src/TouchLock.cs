/// <summary>
/// A shared flag; TouchLockSingletonAdapter holds one instance that it creates in Awake.
/// </summary>
public class TouchLock
{
	public bool IsLocked;
}
