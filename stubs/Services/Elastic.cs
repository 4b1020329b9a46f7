// Stand-in for the game's analytics front: its events go to an AnalyticsBase that keeps them.
using System.Collections.Generic;
using System.Linq;
using OBTETEC;

public class Elastic : MonoBehaviourSingleton<Elastic>
{
	public AnalyticsBase Base { get; } = new AnalyticsBase();

	public void OnGiveUp(Dictionary<CollectGoal, int> goalsLeft)
	{
		Base.Send("give_up", goalsLeft.Select(g => g.Key + "=" + g.Value).ToArray());
	}

	public void OnExtraMoveBought()
	{
		Base.Send("extra_moves");
	}

	public void OnAdWatched(string adType)
	{
		Base.Send("ad_watched", adType);
	}

	public void OnVideoAdCard(RewardedAdsType type, VideoAdCard.CardSpawner spawner, int customId)
	{
		Base.Send("video_ad_card", type, spawner, customId);
	}
}
