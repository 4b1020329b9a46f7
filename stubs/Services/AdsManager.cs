// Stand-in for the rewarded video ads service: an ad plays for a set time, is watched to the end, and each type has a daily cap (settings).
using System;
using System.Collections;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;

	public event Action<bool> VideoEnded;

	bool m_Playing;

	void Awake()
	{
		Instance = this;
	}

	public bool GetRewardedUnityAdsReady()
	{
		return !m_Playing;
	}

	public bool CanShowAds(RewardedAdsType type)
	{
		return PlayerPrefs.GetInt(WatchedKey(type)) < int.Parse(GameSettings.Get("RewardedAdsDailyCap"));
	}

	public void AddWatchedAds(RewardedAdsType type)
	{
		PlayerPrefs.SetInt(WatchedKey(type), PlayerPrefs.GetInt(WatchedKey(type)) + 1);
	}

	public void ShowAds(RewardedAdsType type)
	{
		StartCoroutine(Play(type));
	}

	IEnumerator Play(RewardedAdsType type)
	{
		m_Playing = true;
		Debug.Log("Ad playing: " + type);
		yield return new WaitForSecondsRealtime(float.Parse(GameSettings.Get("RewardedAdSeconds"), System.Globalization.CultureInfo.InvariantCulture));
		m_Playing = false;
		VideoEnded?.Invoke(true);
	}

	static string WatchedKey(RewardedAdsType type)
	{
		return "WatchedAds" + type + DateTime.Now.ToString("yyyyMMdd");
	}
}
