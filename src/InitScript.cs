/*
 * Keeps the player's coins, lives, boost counts and infinite-lives end time in PlayerPrefs. Awake
 * sets the static Instance and parses the world data from the WorldData resource. Every method
 * that changes a value saves at once. Lives stay between zero and the maximum, and infinite lives
 * are an end time that each grant pushes later.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class InitScript : MonoBehaviour
{
	public static InitScript Instance;

	[SerializeField] private int m_MaxLifes = 5;

	public static Sprite profilePic { get; set; }

	public static int Lifes
	{
		// Unset lives read as the maximum from the instance.
		get { return PlayerPrefs.GetInt("Lifes", Instance.m_MaxLifes); }
		private set { PlayerPrefs.SetInt("Lifes", value); }
	}

	public static int Coins
	{
		get { return PlayerPrefs.GetInt("Coins", 0); }
		private set { PlayerPrefs.SetInt("Coins", value); }
	}

	public ItemSource ItemSourceContext { get; set; }

	public WorldData WorldData { get; private set; }

	public string RateURL { get { return GameSettings.Get("RateURL"); } }

	private void Awake()
	{
		Instance = this;
		WorldData = JsonConvert.DeserializeObject<WorldData>(Resources.Load<TextAsset>("WorldData").text);
	}

	public void AddCoins(ItemSource source, int amount, Vector3? fromWorldPosition = null, float delay = 0f, int visualCount = 1, float yOffset = -1f)
	{
		Coins += amount;
		PlayerPrefs.Save();
		Debug.Log(string.Format("+{0} coins from {1} ({2} coins)", amount, source, Coins));
	}

	public void SpendCoins(int amount)
	{
		Coins -= amount;
		PlayerPrefs.Save();
	}

	public int GetBoost(BoostType type)
	{
		return PlayerPrefs.GetInt("Boost_" + type, 0);
	}

	public void AddBoost(ItemSource source, BoostType type, int count)
	{
		PlayerPrefs.SetInt("Boost_" + type, GetBoost(type) + count);
		PlayerPrefs.Save();
		Debug.Log(string.Format("+{0} {1} from {2}", count, type, source));
	}

	public void AddLife(int count)
	{
		// Capped at the maximum: 4 lives plus 3 with a maximum of 5 gives 5.
		Lifes = Mathf.Min(Lifes + count, m_MaxLifes);
		PlayerPrefs.Save();
	}

	public void SpendLife(int count)
	{
		// Floored at zero: 1 life minus 2 gives 0.
		Lifes = Mathf.Max(Lifes - count, 0);
		PlayerPrefs.Save();
	}

	public void RestoreLifes(ItemSource source)
	{
		Lifes = m_MaxLifes;
		PlayerPrefs.Save();
		Debug.Log("Lives restored from " + source);
	}

	public void SetInfiniteLivesEndTime(ItemSource source, int minutes)
	{
		// A running period is extended from its end: 10 minutes left plus 30 gives 40 minutes from
		// now. Otherwise the period counts from now.
		DateTime start = HasInfiniteLives() ? InfiniteLivesEnd : DateTime.Now;
		PlayerPrefs.SetString("InfiniteLivesEnd", start.AddMinutes(minutes).Ticks.ToString());
		PlayerPrefs.Save();
		Debug.Log(string.Format("+{0} min of infinite lives from {1}", minutes, source));
	}

	public bool HasInfiniteLives()
	{
		return InfiniteLivesEnd > DateTime.Now;
	}

	private DateTime InfiniteLivesEnd
	{
		// A missing key parses as tick 0, which is always in the past, so there are no infinite
		// lives.
		get { return new DateTime(long.Parse(PlayerPrefs.GetString("InfiniteLivesEnd", "0"))); }
	}
}
