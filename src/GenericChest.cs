/*
 * Plays a chest-opening window: opening it starts PlayChestAnimation, which drops the chest, waits
 * for a claim, opens the lid, deals one fanned card per reward and closes on a later click.
 * SetSkin, OnlyShowChest and then SetRewards are read when it opens, and SetRewards decides
 * whether a video-ad card and its extra reward are added. While that ad plays, canWindowBeClosed
 * holds the window open.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;

public class GenericChest : Menu
{
    [Header("References")]
    [SerializeField] private Animation m_animator;
    [SerializeField] private Image m_chestShadow;
    [SerializeField] private Image m_chestBottom;
    [SerializeField] private AnimSprite m_chestTop;
    [SerializeField] private Image m_chestLock;
    [SerializeField] private Image m_foreground;
    [SerializeField] private Image m_background;
    [SerializeField] private Button m_claimButton;
    [SerializeField] private Button m_InvisibleOverlay;

    [Header("Cards")]
    [SerializeField] private RectTransform m_cardsRoot;
    [SerializeField] private ChestCard m_cardPrefab;
    [SerializeField] private VideoAdCard m_videoAdCardPrefab;
    [SerializeField] private RectTransform m_cardStartPos;
    [SerializeField] private RectTransform m_cardEndPos;    
    [SerializeField] private float m_angleBetweenCards = 40;
    [SerializeField] private int m_numberOfCards = 3;
    [SerializeField] private float m_cardSpeed = 0.5f;
    /// <summary>
    /// Multiplier on each card's final scale and flip widths; Close resets it to 1.
    /// </summary>
    public float ScaleCards = 1;

    [Header("Sprites")]
    [SerializeField] private int m_chestId = 0;
    [SerializeField] private ChestSprites[] m_chestSprites;
    [Header("Rewards")]
    private RewardStack[] m_Rewards;
    private int m_SkinID;
    private bool canShowVideoAds;

    [HideInInspector]
    public bool OnlyShowChest = false;
    private bool claimed;
    private bool canWindowBeClosed = true;

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();
        StartCoroutine(PlayChestAnimation());
    }
    public void SetSkin(int _ID)
    {
        m_SkinID = _ID;
    }
    public void ClickClaimButtonOrOverlay()
    {
        // The overlay also calls this, so taps before the button is shown and interactable are
        // ignored; setting claimed releases the wait in PlayChestAnimation.
        if (m_claimButton.enabled && m_claimButton.interactable)
        {
            RegisterFunnelEvent("OnChestOpen");
            TapticManager.Impact(ImpactFeedback.Heavy);
            claimed = true;
        }
    }
    private void RegisterFunnelEvent(string _Event)
    {
        if (GameData.GetLastUnlockedLevelUnclamped() == 8) EventsListener.RegisterUniqueUnityEvent( _Event, true);
    }
    private IEnumerator PlayChestAnimation()
    {
        // Inspector values are overwritten on each opening: the card count follows the rewards and
        // the sprite set follows SetSkin.
        m_numberOfCards = m_Rewards.Length;
        m_chestId = m_SkinID;

        m_claimButton.interactable = false;
        m_claimButton.gameObject.SetActive(false);
        claimed = false;

        // destroy cards on root
        foreach (Transform t in m_cardsRoot)
        {
            // Clears cards left from a previous opening.
            Destroy(t.gameObject);
        }
        // change chest sprites
        if (m_chestId >= 0 && m_chestId < m_chestSprites.Length)
        {
            m_chestShadow.sprite = m_chestSprites[m_chestId].shadow;
            m_chestBottom.sprite = m_chestSprites[m_chestId].bottom;
            m_chestLock.sprite = m_chestSprites[m_chestId].lockSprite;
            // These sprites are optional, and a null one hides that image.
            m_chestLock.enabled = m_chestLock.sprite != null;
            m_foreground.sprite = m_chestSprites[m_chestId].foreground;
            m_foreground.enabled = m_foreground.sprite != null;
            m_background.sprite = m_chestSprites[m_chestId].background;
            m_background.enabled = m_background.sprite != null;
            m_chestTop.SetSprites(m_chestSprites[m_chestId].topClosed, m_chestSprites[m_chestId].topOpen);
        }

        m_animator.Play("marc_world_chest_fall");
        yield return new WaitForSeconds(m_animator.GetClip("marc_world_chest_fall").length);

        m_animator.Play("marc_world_chest_idle");
        yield return new WaitForSeconds(0.5f);

        m_claimButton.interactable = true;
        m_claimButton.gameObject.SetActive(true);

        // Once claimed, the button is disabled so later overlay taps are ignored.
        yield return new WaitUntil(() => claimed);
        m_claimButton.interactable = false;
        m_claimButton.gameObject.SetActive(false);

        // animate chest lid!
        m_animator.Play("marc_world_chest_open");
        yield return null;
        yield return new WaitForSeconds(m_animator.GetClip("marc_world_chest_open").length);

        // With 3 cards and the default 40°, the step becomes 40*4/3 ≈ 53.3°, which places the
        // cards at 53.3°, 0° and -53.3°.
        Vector2[] pos = GetEventail(m_cardStartPos.anchoredPosition, m_cardEndPos.anchoredPosition, m_numberOfCards, m_angleBetweenCards, true);
        for (int i = 0; i < m_numberOfCards; i++)
        {
			ChestCard card = null;
			if (!OnlyShowChest&&canShowVideoAds) 
			{
				// The last index gets the video-ad prefab, which matches the reward SetRewards
				// appended.
				card = Instantiate(i >= m_numberOfCards - 1 ? m_videoAdCardPrefab : m_cardPrefab, m_cardsRoot, false);
			}
			else 
			{
				card = Instantiate(m_cardPrefab, m_cardsRoot, false);
			}
            card.rectTransform.anchoredPosition = Vector3.zero;
            card.transform.localScale = Vector3.one * 0.5f;

            // Copied so the delayed OpenReward callback uses this card's index, not the loop
            // variable that all iterations share.
            int temp = i;
            Sequence seq = DOTween.Sequence();
            seq.Append(card.rectTransform.DOAnchorPos(pos[temp], m_cardSpeed));
            seq.Join(card.transform.DOScale(1 * ScaleCards, m_cardSpeed));
            // After two seconds the card squashes to 0.1 width, takes its reward face at the
            // narrowest point and widens back, which gives a flip.
            seq.AppendInterval(2);
            if(card.GetType()!=typeof(VideoAdCard))
			{
				seq.Append(card.transform.DOScaleX(0.1f * ScaleCards, 0.1f));
				seq.AppendCallback(() => card.OpenReward(m_Rewards[temp]));
				seq.Append(card.transform.DOScaleX(1 * ScaleCards, 0.1f));
            }
            else 
			{
				// Uses the same mode test as SetRewards, so the ad grants the kind of reward
				// appended there.
				if (LevelManager.Instance.CurrentMode == LevelManager.Mode.Memory)
					((VideoAdCard)card).SetReward(VideoAdCard.CardSpawner.chest,RewardedAdsType.GetMemoryModeCoins, m_chestId);
				else
					((VideoAdCard)card).SetReward(VideoAdCard.CardSpawner.chest, RewardedAdsType.GetRandomBooster, m_chestId);
				((VideoAdCard)card).VideoAdOpened=()=>
				{
					canWindowBeClosed = false;
				};
				yield return new WaitForEndOfFrame();
				((VideoAdCard)card).VideoAdEnded = (runTillEnd) => { StartCoroutine(OnVideoEnded(runTillEnd, (VideoAdCard)card)); };
			}

			// Awaiting the shake inside the loop deals the cards one at a time.
			m_animator.Play("marc_world_chest_shake");
            yield return null;
            yield return new WaitForSeconds(m_animator.GetClip("marc_world_chest_shake").length);
            RegisterFunnelEvent("OnChestComplete");
        }

        yield return new WaitForSeconds(3);
        // Closes on the next left-button release after three seconds, but only while no ad is
        // blocking.
        yield return new WaitUntil(()=>Input.GetMouseButtonUp(0) && canWindowBeClosed);
        Close();
    }

	/// <summary>
	/// Called from the card's VideoAdEnded. A fully watched ad disables the button and, after 1.5
	/// s, flips the card to the last reward, allowing close again only after the flip; a skipped ad
	/// allows close at once. Clearing both handlers stops a repeat reveal.
	/// </summary>
	private IEnumerator OnVideoEnded(bool _videoPlayedEntirely, VideoAdCard _card)
	{
		yield return null;

		if (_videoPlayedEntirely)
		{
			_card.DeactivateButton();
			yield return new WaitForSeconds(1.5f);
            _sfxManager.Play(SFX.gameBoardSlideIn);
            Sequence seq = DOTween.Sequence();
			seq.Append(_card.transform.DOScaleX(0.1f * ScaleCards, 0.1f));
			seq.AppendCallback(() => _card.OpenReward(m_Rewards[m_Rewards.Length - 1]));
			seq.Append(_card.transform.DOScaleX(1 * ScaleCards, 0.1f));
			seq.AppendCallback(() => canWindowBeClosed = true);
		}
		else
		{
			canWindowBeClosed = true;
		}

		_card.VideoAdEnded = null;
		_card.VideoAdOpened = null;
	}

	private void Close()
    {
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu(this, false);
        // The friends window is queued only when no first connection is recorded and the chest was
        // not show-only.
        if (!GameData.HasEstablishedFirstFBConnection() && !OnlyShowChest) MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<PlayWithFriendsWindow>(false);
        ScaleCards = 1;
        OnlyShowChest = false;
    }

    public void SetRewards(params RewardStack[] rewards)
    {
        var rewardList = new System.Collections.Generic.List<RewardStack>();
        rewardList.AddRange(rewards);
        // canShowVideoAds is set here for each chest, so set OnlyShowChest before calling this.
        canShowVideoAds = false;
        // Example: three rewards with ads ready in Memory mode become four, and the last is 5
        // coins; in other modes the last is one random booster.
        if (!OnlyShowChest&&AdsManager.Instance != null && AdsManager.Instance.GetRewardedUnityAdsReady())
        {
			canShowVideoAds = true;
			if (LevelManager.Instance.CurrentMode == LevelManager.Mode.Memory)
				rewardList.Add(RewardStack.MakeCoins(5));
			else
				rewardList.Add(RewardStack.MakeRandomBooster(1));
        }
        m_Rewards = rewardList.ToArray();
	}

    /// <summary>
    /// Places cards on an arc around startPos whose radius is the start-end distance, with at most
    /// four per row; 0° points up and positive angles turn left. The step is rescaled to angle*4
    /// over the row size, and rows sit 2.7 units apart: 6 cards give rows of 4 and 2, with the
    /// first row 2.7 higher.
    /// </summary>
    private Vector2[] GetEventail(Vector2 startPos, Vector2 endPos, int number, float angle, bool leftToRight)
    {
        int maxRow = 4;
        angle = angle * 4 / Mathf.Min(number, maxRow);
        float dir = leftToRight ? 1 : -1;
        float distance = Vector2.Distance(startPos, endPos);
        Vector2[] pos = new Vector2[number];
        int nbRow = (number + maxRow - 1) / maxRow;
        for (int nRow = 0; nRow < nbRow; nRow++)
        {
            int n = Mathf.Min(maxRow, number - nRow * maxRow);
            // Centers the row: n=4 at 40° starts at 2*40 - 20 = 60, which gives 60, 20, -20 and
            // -60.
            float currentAngle = dir * (n / 2 * angle - angle * (1 - n % 2) / 2);
            for (int i = 0; i < n; i++)
            {
                pos[nRow * maxRow + i] = startPos + (Vector2)(Quaternion.Euler(0, 0, currentAngle) * Vector3.up * distance) + Vector2.up * (float)(nbRow / 2 - nRow) * 2.7f;
                currentAngle -= angle * dir;
            }
        }
        return pos;
    }
    private void ApplyOffset(Vector2 startPos, ref Vector2[] pos, int[] order, float offset)
    {
        int max = order.Max();
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] += (max - order[i]) * offset * (pos[i] - startPos).normalized;
        }
    }
    private int[] GetSortingOrder(int n)
    {
        int[] order = new int[n];
        int half = n / 2;
        int currentOrder = half;
        if (n % 2 == 0) currentOrder--;
        for (int i = 0; i < n; i++)
        {
            order[i] = currentOrder;
            if (n % 2 == 0 && i == half - 1) continue;
            if (i < half)
            {
                currentOrder--;
            }
            else
            {
                currentOrder++;
            }
        }
        return order;
    }

    /// <summary>
    /// One sprite set per chest skin, indexed by m_chestId.
    /// </summary>
    [System.Serializable]
    private struct ChestSprites
    {
        public Sprite shadow;
        public Sprite bottom;
        public Sprite topClosed;
        public Sprite topOpen;
        public Sprite lockSprite;
        public Sprite foreground;
        public Sprite background;
    }
}
