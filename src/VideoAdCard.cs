/*
 * A reward card whose button plays a rewarded video. OpenVideoAd raises VideoAdOpened, subscribes
 * to the ads manager's VideoEnded and shows the ad chosen by SetReward. When the ad ends, the
 * result is reported with the spawner and custom id, and the subscription is removed so later ads
 * don't reach this card. VideoAdEnded is then raised.
 */
using UnityEngine;
using UnityEngine.UI;


public class VideoAdCard : ChestCard
{
    public enum CardSpawner
    {
        chest,
        mailbox
    }
	public delegate void VideoEndedHandler(bool playedEntirely);
	public VideoEndedHandler VideoAdEnded;
	public delegate void VideoOpenedHandler();
	public VideoOpenedHandler VideoAdOpened;
	private RewardedAdsType m_rewardType;
    [SerializeField] private Button m_videoButton;
    [SerializeField] private GameObject m_buttonImage;
    private CardSpawner m_spawner;
	/// <summary>
	/// Set to -1 when SetReward gets no id.
	/// </summary>
	private int m_customId;

    public void SetReward(CardSpawner spawner, RewardedAdsType reward, int customId = -1)
    {
        m_spawner = spawner;
        m_rewardType = reward;
		m_customId = customId;
    }

    public void OpenVideoAd()
    {
		if(VideoAdOpened!=null)VideoAdOpened();
		AdsManager.Instance.VideoEnded += OnVideoAdEnded;
		AdsManager.Instance.ShowAds(m_rewardType);
        m_videoButton.interactable = false;
    }

    private void OnVideoAdEnded(bool playedEntirely)
    {
        MonoBehaviourSingleton<Elastic>.Instance.OnVideoAdCard(m_rewardType, m_spawner, m_customId);
        AdsManager.Instance.VideoEnded -= OnVideoAdEnded;
		if(VideoAdEnded!=null) VideoAdEnded(playedEntirely);
	}

	public void DeactivateButton()
	{
		m_videoButton.interactable = false;
		m_buttonImage.SetActive(false);
	}
}
