/// <summary>
/// Gives the scene one TouchLock, which is created in Awake and is null before Awake runs.
/// </summary>
public class TouchLockSingletonAdapter : MonoBehaviourSingleton<TouchLockSingletonAdapter>
{
	public TouchLock TouchLock { get; private set; }

	private void Awake()
	{
		TouchLock = new TouchLock();
	}
}
