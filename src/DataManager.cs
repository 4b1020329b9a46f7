using System;
using System.Collections;
using UnityEngine;

public class DataManager
{
	public event Action OnDataSynched;

	// Writes the player's data out on the next frame, then tells the listeners.
	public IEnumerator Sync()
	{
		yield return null;
		PlayerPrefs.Save();
		Debug.Log("Data synched for " + NetworkManager.UserID);
		OnDataSynched?.Invoke();
	}
}
