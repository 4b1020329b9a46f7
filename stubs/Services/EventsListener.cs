// Stand-in for the funnel events service: an event is sent once per user (kept in PlayerPrefs).
using UnityEngine;

public static class EventsListener
{
	public static void RegisterUniqueUnityEvent(string eventName, bool saveNow)
	{
		if (PlayerPrefs.HasKey("UniqueEvent_" + eventName))
			return;
		PlayerPrefs.SetInt("UniqueEvent_" + eventName, 1);
		if (saveNow)
			PlayerPrefs.Save();
		MonoBehaviourSingleton<Elastic>.Instance.Base.Send("unique_event", eventName);
	}
}
