/*
 * Drives the star progress bar toward a chest. Stars waiting to be shown are consumed from the
 * star inventory, fanned out from the screen centre, then flown one by one into the chest image,
 * and each landing advances the bar. Once the count reaches the maximum, the buy button gives way
 * to an open button. Pressing it opens the chest in the inventory and stacks the chest view.
 * Clicking the bar opens an info popup only while the chest isn't full.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class StarBarView : MonoBehaviour, IPointerClickHandler
{
    [Inject]
    private StarInventory _starInventory;
    [Inject]
    private StarChestView _chestView;
    [Inject]
    private StarChestPopupView _popupView;
    [Inject]
    private FXManager _fxManager;

    public GameObject StarPrefab;
    public Text ProgressText;
    public Image ProgressBar;
    public Image ChestImage;
    public Button OpenButton;
    public Button BuyButton;
    public GameObject GlowFX;

    void Awake()
    {
        // Refreshes the bar whenever the inventory finishes loading its stars.
        _starInventory.OnStarsLoaded += (value) => UpdateDisplay(value, _starInventory.GetMaxStars());
    }

    void Start()
    {
        OpenButton.onClick.AddListener(() =>
        {
            _starInventory.OpenChest();
            // Refreshes right after opening, so the bar reflects the count left by OpenChest
            // before the chest view appears.
            UpdateDisplay(_starInventory.GetCurrentStars(), _starInventory.GetMaxStars());
            _chestView.Stack();
        });

        BuyButton.onClick.AddListener(OpenInfoMenu);
    }

    void OnEnable()
    {
        if(_starInventory.HasNewHighScoreOnLevel())
            ExecuteStarAnimationIfNeeded();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            // Pressing Tab adds a full chest's worth of stars and plays their animation at once.
            _starInventory.AddStar(_starInventory.GetMaxStars());
            ExecuteStarAnimationIfNeeded();
        }
    }

    public Coroutine ExecuteStarAnimationIfNeeded()
    {
        // Consuming the pending stars clears them, so a second call doesn't replay them.
        int starsToFly = _starInventory.ConsumePendingStars();
        if(starsToFly > 0)
        {
            // The bar starts from the count before these stars arrived. For example, with 12
            // unclamped stars and 3 pending, it starts at 9.
            int previousStars = _starInventory.GetCurrentStarsUnclamped() - starsToFly;
            return StartCoroutine(MakeStarsFly(previousStars, starsToFly, _starInventory.GetMaxStars()));
        }

        return null;
    }

    private IEnumerator MakeStarsFly(int previousNumber, int number, int maxNumber)
    {
        // Waits until no menu is open before the stars appear.
        yield return new WaitWhile(() => MenuManager.Instance.IsMenuOpen());
        float halfAngle = 70;
        Vector3 startPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 5));

        List<GameObject> _stars = new List<GameObject>();
        for(int i = 0; i < number; i++)
        {
            GameObject instance = Instantiate(StarPrefab);
            instance.transform.SetParent(transform.parent, false);

            var startScale = instance.transform.localScale.x;
            instance.transform.localScale = Vector3.zero;
            instance.transform.position = startPos;
            instance.transform.SetAsLastSibling();
            _stars.Add(instance);

            // Spreads the stars evenly across a -70 to +70 degree fan. Three stars get ratios 0,
            // 0.5 and 1, so angles -70, 0 and 70. A single star is forced to 0.5 because 0/0 would
            // be NaN.
            float ratio = (float)i / (number - 1);
            if(number == 1)
                ratio = 0.5f;

            float angle = Mathf.LerpAngle(-halfAngle, +halfAngle, ratio);
            Vector3 dir = Quaternion.AngleAxis(angle, -Vector3.forward) * (Vector3.up * 1.3f);
            Debug.DrawRay(startPos, dir, Color.blue, 10);
            instance.transform.up = Quaternion.AngleAxis(angle * 0.25f, -Vector3.forward) * instance.transform.up;

            // The scale bonus peaks at +0.5 for the middle star (ratio 0.5) and falls to 0 at
            // either edge.
            instance.transform.DOScale(startScale + ((1 - (Mathf.Abs(0.5f - ratio)) * 2) * 0.5f), 0.2f);
            instance.transform.DOMove(dir, 0.3f).SetEase(Ease.OutBack).SetRelative();

            yield return new WaitForSeconds(0.3f);
        }

        // Each star launches 0.3 s after the previous one and advances the bar by one on landing.
        // Only the last coroutine is awaited, so MakeStarsFly ends when the final star lands.
        for(int i = 0; i < _stars.Count; i++)
        {
            // Declared inside the loop, so each callback captures its own value.
            int numberToDisplay = previousNumber + (i + 1);
            var coroutine = StartCoroutine(MakeSingleStarFly((i + 1) * 0.3f, _stars[i],
                () => UpdateDisplay(numberToDisplay, maxNumber)));
            if(i == _stars.Count-1)
                yield return coroutine;
        }
    }

    private IEnumerator MakeSingleStarFly(float delay, GameObject instance, Action callback)
    {
        yield return new WaitForSeconds(delay);

        instance.transform.GetChild(0).gameObject.SetActive(true);

        var tween = instance.transform.DOMove(ChestImage.transform.position, 0.5f).SetEase(Ease.InBack);
        instance.transform.DOScale(instance.transform.localScale.x * 0.5f, 0.5f);
        yield return tween.WaitForCompletion();

        // DOComplete ends any running chest tweens first, so the punch starts from a settled
        // scale.
        ChestImage.transform.DOComplete();
        _fxManager.Play(FX.CollectStarChestStar, ChestImage.transform.position);
        // The punch plays only while the chest isn't full. A full chest sits at the 1.5 scale set
        // in UpdateDisplay, and the punch's reset to one would undo that.
        if(!OpenButton.gameObject.activeInHierarchy)
        {
            ChestImage.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).OnComplete(() => ChestImage.transform.localScale = Vector3.one); ;
        }
        // The first child is detached before the star is destroyed, so it outlives the star.
        instance.transform.GetChild(0).SetParent(null);
        Destroy(instance);

        callback();
    }

    private void UpdateDisplay(int numberToDisplay, int maxNumber)
    {
        // Counts above the maximum leave the bar and text unchanged. For example, 12 of 10 keeps
        // the last value shown.
        if(numberToDisplay <= maxNumber)
        {
            ProgressBar.DOFillAmount((float)numberToDisplay / maxNumber, 0.1f);
            ProgressText.text = $"{numberToDisplay}/{maxNumber}";
        }

        var shouldShowButton = numberToDisplay >= maxNumber;
        // The active-state checks make these effects run only on a change: entering the full state
        // pops in the open button, enlarges the chest and shows the glow, and leaving it reverses
        // that.
        if(shouldShowButton && !OpenButton.gameObject.activeInHierarchy)
        {
            OpenButton.transform.localScale = Vector3.zero;
            OpenButton.transform.DOScale(1, 0.2f);

            ChestImage.transform.DOComplete();
            ChestImage.transform.DOScale(1.5f, 0.2f);
            GlowFX.SetActive(true);
        }
        else if(!shouldShowButton && OpenButton.gameObject.activeInHierarchy)
        {
            ChestImage.transform.localScale = Vector3.one;
            GlowFX.SetActive(false);
        }

        BuyButton.gameObject.SetActive ( ! shouldShowButton);
        OpenButton.gameObject.SetActive(shouldShowButton);
        ProgressText.enabled = ! shouldShowButton;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OpenInfoMenu();
    }

    private void OpenInfoMenu()
    {
        if(_starInventory.GetCurrentStars() != _starInventory.GetMaxStars())
        {
            _popupView.Stack();
        }
    }

}
