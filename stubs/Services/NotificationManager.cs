// Stand-in for local device notifications: one scheduled time per id, kept in PlayerPrefs; scheduling again replaces it.
using System;
using UnityEngine;

public static class NotificationManager
{
	public static void WelcomePackageImminentExpiry(DateTime fireAt)
	{
		PlayerPrefs.SetString("Notification_" + ENotificationID.WelcomePackageImminentExpiry, fireAt.ToString("o"));
		Debug.Log("Notification scheduled: " + ENotificationID.WelcomePackageImminentExpiry + " at " + fireAt);
	}

	public static void CancelNotification(ENotificationID id)
	{
		PlayerPrefs.DeleteKey("Notification_" + id);
	}
}
