using System;

// One "beat these levels in a row" challenge, read from Resources/Challenge.json.
public class Challenge
{
	// The world level played at each step of the challenge.
	public int[] levelPositions;
	// The challenge runs for this many hours from start (the first time the game saw it).
	public int hours;
	public DateTime start;
	public int seed;
	public int minutesOfUnlimitedLives;
	public int rewardCoinCount;
	public int rewardPowerupOrBoosterCount;

	public int GetSeed()
	{
		return seed;
	}

	public TimeSpan GetRemainingTime()
	{
		TimeSpan left = start.AddHours(hours) - DateTime.Now;
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}
}
