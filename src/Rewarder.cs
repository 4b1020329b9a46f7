/*
 * Base window for reward screens: opening runs Animate, which plays the subclass's
 * PreClaimAnimation, can wait for ClaimButton, then plays PostClaimAnimation. SetRewards must run
 * before opening; it stores the rewards, destroys old cards and works out one fanned position per
 * reward, which SpawnReward(i) uses to deal and flip card i. When ads are allowed, the last card
 * is a video-ad card that is dealt but not flipped here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class Rewarder : Menu
{
    [Header("Rewards")]
    [SerializeField] private Button m_claimButton;
    [SerializeField] private RectTransform m_cardsRoot;
    [SerializeField] private ChestCard m_cardPrefab;
    [SerializeField] private VideoAdCard m_videoAdCardPrefab;
    [SerializeField] private RectTransform m_cardStartPos;
    [SerializeField] private RectTransform m_cardEndPos;
    [SerializeField] private float m_coneAngleWidth = 80;
    [SerializeField] private float m_cardSpeed = 0.5f;
    /// <summary>
    /// Distance each card is pushed outward per step of sorting-order difference in ApplyOffset.
    /// </summary>
    [SerializeField] private float m_verticalOffset = 1f;

    private RewardStack[] m_Rewards;
    private Vector2[] m_cardPositions;
    private bool m_claimed = false;
    private bool m_canShowVideoAds;
    /// <summary>
    /// Subclasses clear this to skip the claim button, and then PostClaimAnimation follows
    /// PreClaimAnimation directly.
    /// </summary>
    protected bool DisplayClaimButton = true;

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();
        StartCoroutine(Animate());
    }

    protected int GetRewardsLength()
    {
        return m_Rewards.Length;
    }

    public float GetCardSpeed()
    {
        return m_cardSpeed;
    }

    public RectTransform GetStartPos()
    {
        return m_cardStartPos;
    }

    public RectTransform GetEndPos()
    {
        return m_cardEndPos;
    }

    public RectTransform GetCardsRoot()
    {
        return m_cardsRoot;
    }

    protected ChestCard SpawnReward(int i)
    {
        _sfxManager.Play(SFX.tabOpen);
        ChestCard card = null;
        // With ads allowed the last index gets the video-ad prefab, and this method does not
        // reveal its reward.
        if (m_canShowVideoAds)
		{
			card = Instantiate(i >= GetRewardsLength() - 1 ? m_videoAdCardPrefab : m_cardPrefab, m_cardsRoot, false);
		}
		else
		{
			card = Instantiate(m_cardPrefab, m_cardsRoot, false);
		}
        // Cards start at the start marker's world position at half size and ease out to their
        // slot.
        card.transform.position = m_cardStartPos.position;
        card.transform.localScale = Vector3.one * 0.5f;

        DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
        seq.Append(card.rectTransform.DOAnchorPos(m_cardPositions[i], m_cardSpeed).SetEase(Ease.OutExpo));
        seq.Join(card.transform.DOScale(1, m_cardSpeed));
        seq.AppendInterval(2);
        if(card.GetType()!=typeof(VideoAdCard))
        	seq.Append(Turn(card.transform, () => card.OpenReward(m_Rewards[i])));
        return card;
    }

    /// <summary>
    /// Squashes to 0.1 width and back; the callback runs once, at the midpoint.
    /// </summary>
    public Sequence Turn(Transform t, Action callback)
    {
        _sfxManager.Play(SFX.gameBoardSlideIn);
        Sequence seq = DOTween.Sequence();
        // SetLoops and OnStepComplete apply to the whole sequence, so the callback fires after the
        // squash and again after the widen; swapping in an empty delegate makes the second call do
        // nothing.
        seq.Append(t.DOScaleX(0.1f, 0.1f)).SetLoops(2,LoopType.Yoyo).OnStepComplete(() => {
            callback.Invoke();
            callback = delegate { };
        });

        return seq;
    }

    IEnumerator Animate()
    {
        m_claimButton.gameObject.SetActive(DisplayClaimButton);
        if (DisplayClaimButton)
        {
            m_claimButton.transform.localScale = Vector3.one;
            m_claimButton.interactable = false;
            m_claimed = false;
        } 
        yield return StartCoroutine(PreClaimAnimation());
        if (DisplayClaimButton)
        {
            m_claimButton.interactable = true;
            yield return new WaitUntil(() => m_claimed);
            m_claimButton.interactable = false;
            m_claimButton.transform.DOScale(0, 0.5f);
        }
        yield return StartCoroutine(PostClaimAnimation());
    }

    protected abstract IEnumerator PreClaimAnimation();

    protected abstract IEnumerator PostClaimAnimation();

    /// <summary>
    /// Releases Animate's wait for the claim; an override that skips the base leaves that wait
    /// unreleased.
    /// </summary>
    public virtual void ClaimButton()
    {
        TapticManager.Impact(ImpactFeedback.Heavy);
        m_claimed = true;
        RegisterFunnelEvent();
    }
    private void RegisterFunnelEvent()
    {
        if (GameData.GetLastUnlockedLevelUnclamped() == 16) EventsListener.RegisterUniqueUnityEvent( "OnMailboxOpen", true);
    }
    public void SetRewards(bool canWatchVideoAds, params RewardStack[] rewards)
    {
        m_Rewards = rewards;
        m_canShowVideoAds = canWatchVideoAds;
        // Needs at least one reward, because GetSortingOrder would return an empty array and Max
        // throws on it. The cone width is split evenly, so 80 over 4 rewards gives 20° steps.
        m_cardPositions = GetEventail(m_cardStartPos.position, m_cardEndPos.position, rewards.Length, m_coneAngleWidth / rewards.Length, true);
        int[] orders = GetSortingOrder(rewards.Length);
        ApplyOffset(m_cardStartPos.position, ref m_cardPositions, orders, m_verticalOffset);
        foreach (Transform t in m_cardsRoot)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Builds a single-row fan around startPos whose radius is the start-end distance. For 4 cards
    /// at 20° the first angle is 4/2*20 - 10 = 30, which gives 30, 10, -10 and -30, with the first
    /// card on the left.
    /// </summary>
    protected static Vector2[] GetEventail(Vector2 startPos, Vector2 endPos, int number, float angle, bool leftToRight)
    {
        float dir = leftToRight ? 1 : -1;
        float distance = Vector2.Distance(startPos, endPos);
        Vector2[] pos = new Vector2[number];
        float currentAngle = dir * (number / 2 * angle - angle * (1 - number % 2) / 2);
        for (int i = 0; i < number; i++)
        {
            pos[i] = startPos + (Vector2)(Quaternion.Euler(0, 0, currentAngle) * Vector3.up * distance);
            currentAngle -= angle * dir;
        }
        return pos;
    }

    /// <summary>
    /// Cards with a lower order move farther out: with orders [2,1,0,1,2] the middle card is pushed
    /// 2*offset along its direction from startPos, and the edges are not moved.
    /// </summary>
    protected static void ApplyOffset(Vector2 startPos, ref Vector2[] pos, int[] order, float offset)
    {
        int max = order.Max();
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] += (max - order[i]) * offset * (pos[i] - startPos).normalized;
        }
    }
    /// <summary>
    /// Orders fall toward the middle and rise again, so n=5 gives [2,1,0,1,2]; for even n the
    /// middle pair share the lowest value, so n=4 gives [1,0,0,1].
    /// </summary>
    protected static int[] GetSortingOrder(int n)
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
}
