/*
 * Plays the chest-opening screen and the reward cards it reveals. StarChestView.Open runs the
 * whole sequence as one coroutine: wait for a tap, draw three loots from LootManager, spawn each
 * loot's own card prefab, turn it to show the reward, grant it, then wait for a second tap and
 * tear everything down. StarChestCardCharm also listens to its CharmLoot's OnObtain to animate a
 * progress bar, including a wrap-around on level-up. EnableOnAnimationEvent switches on named
 * children of a target from animation events and switches them all off when it is disabled.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class EnableOnAnimationEvent : MonoBehaviour
{
	[SerializeField]
	private Transform _target;

	public void Enable(string childName)
	{
		// Only a direct child with this exact name is found. Missing or already active children
		// are ignored.
		var child = _target.Find(childName);
		if(child != null && !child.gameObject.activeInHierarchy)
		{
			child.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		// Resets all children, so the next enable starts with none shown.
		foreach(Transform child in _target)
		{
			child.gameObject.SetActive(false);
		}
	}
}

public class StarChestCard : MonoBehaviour
{
    public float AppearLength = 0.5f;
    public float MidTurnLength = 0.25f;
    public float SettleLength = 0.25f;

	[SerializeField]
    private Image _questionMark;
	[SerializeField]
    private Image _image;
	[SerializeField]
    private Text _text;

	public virtual void Turn(Loot loot)
	{
		_questionMark.enabled = false;
		_image.enabled = true;
		_image.sprite = loot.GetSprite();
		_text.enabled = true;
		_text.text = $"x{loot.Count}";
	}
}

public class StarChestCardCharm : StarChestCard
{
	[SerializeField]
	private Image _progressBar;

	public override void Turn(Loot loot)
	{
		base.Turn(loot);

		CharmLoot charmLoot = (loot as CharmLoot);
		// Subscribing here lets the Obtain call that follows in the chest sequence drive
		// HandleObtain.
		charmLoot.OnObtain += HandleObtain;
	}

	private void HandleObtain(float previousFillValue, float currentFillValue, bool levelUp)
	{
		_progressBar.transform.parent.gameObject.SetActive(true);

		RectTransform rt = _progressBar.GetComponent<RectTransform>();
		// The bar is set to the previous fill first, so the tween animates from the old value.
		rt.sizeDelta = GetSizeDelta(previousFillValue);

		if (levelUp)
		{
			StartCoroutine(LevelUpFill(rt, currentFillValue));
		}
		else
		{
			rt.DOSizeDelta(GetSizeDelta(currentFillValue), 0.25f).SetEase(Ease.OutQuad);
		}
	}

	private IEnumerator LevelUpFill(RectTransform rect, float currentFillValue)
	{
		// On a level-up the bar fills to full, snaps to empty, then fills to the new level's
		// value, each step taking 0.25 s.
		yield return rect.DOSizeDelta(GetSizeDelta(1), 0.25f).SetEase(Ease.OutQuad).WaitForCompletion();
		rect.sizeDelta = GetSizeDelta(0);
		yield return rect.DOSizeDelta(GetSizeDelta(currentFillValue), 0.25f).SetEase(Ease.OutQuad).WaitForCompletion();
	}

	private Vector2 GetSizeDelta(float fillValue)
	{
		float magicOffset = 75f;
		// The width offset is (75 - parent width) * (1 - fill). With a 400-wide parent, fill 1
		// gives 0, fill 0.5 gives -162.5, and fill 0 gives -325.
		return new Vector2((-(_progressBar.transform.parent as RectTransform).sizeDelta.x + magicOffset) * (1 - fillValue), 0);
	}
}

public class StarChestView : Menu
{
	[Inject]
	private LootManager _lootManager;

	[SerializeField]
	private Animator _chestAnimator;
	[SerializeField]
	private Button _openButton;
	[SerializeField]
	private Button _claimButton;
	[SerializeField]
	private Image _background;
	[SerializeField]
	private Transform _cardParent;
	[SerializeField]
	private Transform _cardEndPos;

	protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

		if(MenuManager.Instance.IsOpen<CatSelectorMenu>())
        {
            MenuManager.Instance.CloseMenu<CatSelectorMenu>();
		}

		StartCoroutine(Open());
    }

	public IEnumerator Open()
	{
		_background.color = Color.white;

		_openButton.gameObject.SetActive(false);
		_claimButton.gameObject.SetActive(false);

		yield return new WaitForSeconds(2f);

		_openButton.gameObject.SetActive(true);
		_openButton.transform.DOScale(0, 0.1f).From();

		// Any mouse press counts, not only one on the open button.
		yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

		_openButton.gameObject.SetActive(false);
		_chestAnimator.CrossFade("Opening", 0.1f);

		yield return new WaitForSeconds(1f);

		Loot[] loots = _lootManager.GetRewardsFromPool(3);
		// The array is sized for three cards, matching the three loots requested above.
		StarChestCard[] cards = new StarChestCard[3];
        for(int lootID = 0; lootID < loots.Length; lootID++)
        {
			_chestAnimator.Play("Bounce", 0, 0);

			StarChestCard card = Instantiate(
				loots[lootID].GetCardPrefab(),
				_cardParent, false);
			card.transform.localPosition = Vector3.zero;
			cards[lootID] = card;

			var rend = card.transform.Find("FX").GetChild(0).GetComponentInChildren<Renderer>();
			var rend2 = rend.transform.GetChild(0).GetComponentInChildren<Renderer>();
			// Each later card's effects sort above the earlier ones. The added Canvas sorts one
			// step higher, so the card's UI draws over its own effects.
			rend.sortingOrder += lootID + 1;
			rend2.sortingOrder += lootID + 1;

			var canvas = card.gameObject.AddComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingLayerName = rend.sortingLayerName;
			canvas.sortingOrder = rend.sortingOrder + 1;

			var tween = card.transform.DOMove(_cardEndPos.position, card.AppearLength).SetEase(Ease.OutExpo);
			yield return tween.WaitForCompletion();

			float tempX = 0;
			// With three loots, Length/2 is 1: the first card drifts right, the last drifts left,
			// and the middle one stays put while turning.
			if(lootID < loots.Length/2)
			{
				tempX = 1;
			}
			else if(lootID > loots.Length/2)
			{
				tempX = -1;
			}
			card.transform.DOMoveX(tempX*0.8f, card.MidTurnLength * 2).SetRelative();
			_sfxManager.Play(SFX.gameBoardSlideIn);

			yield return new WaitForSeconds(card.MidTurnLength);
			// The card turns at the midpoint of the drift, after one MidTurnLength.
			card.Turn(loots[lootID]);
			yield return new WaitForSeconds(card.MidTurnLength);
			
			float spacing = 1.7f;
			// The cards settle at x = -1.7, 0 and 1.7.
			card.transform.DOMoveX(-spacing + spacing * lootID, card.SettleLength);
			yield return new WaitForSeconds(card.SettleLength * 0.7f);
			// The loot is granted at 70% of the settle time, with the card's position passed along
			// for effects such as coins.
			loots[lootID].Obtain(card.transform.position);
        }

		// Charm level-ups queued by Obtain are shown once all cards are revealed.
		MenuManager.Instance.GetMenu<OBTETEC.Charms.MenuCharmsUpgrade>().QueueMenuIfCharmsQueued();

		_claimButton.gameObject.SetActive(true);
		_claimButton.transform.DOScale(0, 0.1f).From();

		// The last slot comes from RollForDuplicate, so that is where a charm card appears. The
		// tutorial points at that card once and then records that it has been shown.
		if(!GameData.HasDoneDupesCharmsFTUE() && loots.Last() is CharmLoot)
		{
			yield return new WaitForSeconds(1f);
			string msg = ScriptLocalization.Get("CharmsFTUE3");
			MenuManager.Instance.GetMenu<MenuTutorial>().Initialize(msg, 86, false, cards.Last().transform as RectTransform);
			MenuManager.Instance.StackMenu<MenuTutorial>();
			GameData.SetHasDoneDupesCharmsFTUE();
		}

		yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

		_claimButton.gameObject.SetActive(false);
		var startScale = _chestAnimator.transform.localScale;
		_chestAnimator.transform.DOScale(0, 0.2f);
		_chestAnimator.transform.Find("FX/God_Ray_Inside").gameObject.SetActive(false);
		for(int i = 0; i < cards.Length; i++)
		{
			StarChestCard card = cards[i];
			// Each card's Animator is removed before its scale tween starts.
			Destroy(card.GetComponent<Animator>());
			var tween = card.transform.DOScale(0, 0.2f).SetEase(Ease.InBack);
			
			yield return tween.WaitForCompletion();
			Destroy(card.gameObject);
		}

		yield return _background.DOFade(0, 0.2f).WaitForCompletion();
		MenuManager.Instance.CloseMenu(this);
		// The chest's scale is restored after closing, so it is back at full size the next time
		// the menu opens.
		_chestAnimator.transform.localScale = startScale;
	}
}
