/*
 * Shows charms as a spinning card carousel driven by pointer input. OnEnable builds the charm
 * lists and a new Carousel for the active charms, focused on the equipped one. Start clones a card
 * for each charm from the first child and activates the cards whose charm is unlocked at the last
 * reached level. Each frame, Update copies the Carousel's position, scale and brightness for each
 * element onto the active cards. Drags and taps are passed to the Carousel, and its spin events
 * are raised again as OnStartMoving and OnStopMoving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using ExtensionMethods;

namespace OBTETEC {
	[RequireComponent(typeof(RectTransform))]
	public class CharmCarouselBehaviour : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		[Inject] OBTETEC.Charms.CharmManager i_charmsMgr;

		List<OBTETEC.Charms.Charm> m_charms;
		List<OBTETEC.Charms.Charm> m_activeCharms;
		CharmCardBehaviour[] m_cards;
		List<CharmCardBehaviour> m_activeCards;

		Carousel m_carousel;
		bool m_dragging;
		float m_lastPointerDownTime;

		float m_continueScrolling; // 1: scrolling for ever right up to end; 0: no scrolling; -1: scrolling for ever left up to end

		bool m_interactable;

		public event Action OnStartMoving;
		public event Action<OBTETEC.Charms.Charm> OnStopMoving;


		public float RadiusMultiplier {
			get { return m_carousel.RadiusMultiplier; }
			set { m_carousel.RadiusMultiplier = value; }
		}

		public bool Interactable {
			get {
				return m_interactable;
			}
			// Switching interaction off also cancels any drag or edge scrolling in progress.
			set {
				if(!value) {
					m_dragging = false;
					m_continueScrolling = 0;
					m_carousel.EndDrag();
				}

				m_interactable = value;
			}
		}

		public bool Spinning {
			get { return m_carousel.Spinning; }
		}

		public int CardsCount {
			get; private set;
		}

		void OnEnable()
		{
			m_charms = i_charmsMgr.ListUnlockedCharms().ToList();
			m_activeCharms = i_charmsMgr.ListUnlockedCharms(GameData.GetLastUnlockedLevelUnclamped()).ToList();
			// Both lists are reversed so the cards run opposite to the manager's order. m_charms
			// sizes the card pool and m_activeCharms sizes the carousel.
			m_charms.Reverse();
			m_activeCharms.Reverse();
			int firstActiveCardIndex = m_activeCharms.IndexOf(i_charmsMgr.Equipped);
			m_carousel = new Carousel(m_activeCharms.Count, firstActiveCardIndex);
			CardsCount = m_activeCharms.Count;
			m_carousel.OnChangeSortingOrder += ReorderCards;
			m_carousel.OnStartSpinning += HandleStartSpinning;
			m_carousel.OnStopSpinning += HandleStopSpinning;

			// On the first enable m_cards is still null, so Start does this setup instead.
			InitActiveCards();
		}

		void OnDisable()
		{
			m_carousel.OnChangeSortingOrder -= ReorderCards;
			m_carousel.OnStartSpinning -= HandleStartSpinning;
			m_carousel.OnStopSpinning -= HandleStopSpinning;
		}

		void Start()
		{
			GameObject cardTemplate = transform.GetChild(0).gameObject;
			m_cards = new CharmCardBehaviour[m_charms.Count];
			for (int i=0; i<m_charms.Count; i++) {
				GameObject go = Instantiate(cardTemplate, transform);
				m_cards[i] = go.GetComponent<CharmCardBehaviour>();
				m_cards[i].name = m_charms[i].GetNameKey();
			}

			InitActiveCards();
			ReorderCards();

			Destroy(cardTemplate);
		}

		void Update()
		{
			int i=0;
			foreach(Carousel.ElementProps props in m_carousel.Update(Time.deltaTime)) {
				// Carousel elements are matched to active cards by order, so m_activeCards must
				// hold the same charms in the same order as m_activeCharms.
				CharmCardBehaviour card = m_activeCards[i++];
				card.transform.localPosition = props.position;
				card.transform.localScale = Vector3.one * props.scale;
				card.SetBrightness(props.brightness);
			}

			if (m_continueScrolling != 0) {
				// While the pointer is in a screen edge margin, the carousel keeps drifting that
				// way at 1.5 of drag per second.
				m_carousel.Drag(-m_continueScrolling * Time.deltaTime * 1.5f);
			}
		}

		void OnDestroy()
		{
			m_carousel.OnChangeSortingOrder -= ReorderCards;
		}


		public void OnDrag(PointerEventData eventData)
		{
			if (!Interactable || m_activeCards.Count<2) return;

			m_dragging = true;
			float dragDelta;
			Vector3 viewportDistance = eventData.pressEventCamera.ScreenToViewportPoint(eventData.delta);
			// Horizontal viewport movement is scaled by the card count, then clamped to twice the
			// pointer's travel in inches. At 320 dpi, a 160 px move allows at most 1.
			dragDelta = viewportDistance.x * m_activeCards.Count;
			float maxDelta = Mathf.Abs(eventData.delta.x)/Screen.dpi*2;
			dragDelta = Mathf.Clamp(dragDelta, -maxDelta, maxDelta);
			m_carousel.Drag(-dragDelta);

			float marginDPI = Screen.dpi*0.4f;
			// Integer division gives 0 in the central band and ±1 at the edges. On a 1080 px, 400
			// dpi screen the divisor is 380, so x = 1000 gives 460 / 380 = 1 and x = 800 gives 0.
			m_continueScrolling = (int)(eventData.position.x - Screen.width/2) / (int)(Screen.width/2 - marginDPI);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!Interactable || m_activeCards.Count < 2) return;
			m_lastPointerDownTime = Time.time;
			m_carousel.BeginDrag();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!Interactable || m_activeCards.Count < 2) return;
			// A press shorter than 0.25 s with no drag counts as a tap. Inside the carousel's rect
			// it advances; outside, it steps toward the half of the screen that was tapped.
			if(!m_dragging && Time.time-m_lastPointerDownTime<0.25f) {
				Vector3 worldMousePos = Camera.main.ScreenToWorldPoint(eventData.position);
				Rect rect = (transform as RectTransform).GetWorldRect();
				if (rect.Contains(worldMousePos)) {
					m_carousel.MoveToNext();
				}
				else if(eventData.position.x<Screen.width/2) {
					m_carousel.MoveToPrev();
				}
				else {
					m_carousel.MoveToNext();
				}
			}
			m_dragging = false;
			m_continueScrolling = 0;
			m_carousel.EndDrag();
		}

		public OBTETEC.Charms.Charm Focused {
			get { return m_activeCharms[m_carousel.Focused]; }
		}

		public void FocusCharm(OBTETEC.Charms.Charm charm) {
			m_carousel.SetFocused(m_activeCharms.IndexOf(charm));
		}

		public Vector3 RefreshCurrentCardOnLevelup() {
			return m_activeCards[m_carousel.Focused].RefreshLevel(Focused, true);
		}

		public void MoveToNext()
		{
			m_carousel.MoveToNext();
		}

		public void MoveToPrev()
		{
			m_carousel.MoveToPrev();
		}

		/// <summary>
		/// Each card in SortingOrder is moved to last sibling, so the last index listed is drawn on
		/// top.
		/// </summary>
		void ReorderCards()
		{
			if (m_activeCards == null) {
				return;
			}
			foreach (int index in m_carousel.SortingOrder) {
				m_activeCards[index].transform.SetAsLastSibling();
			}
		}

		void HandleStartSpinning()
		{
			if(OnStartMoving!=null) OnStartMoving();
		}

		void HandleStopSpinning()
		{
			if (OnStopMoving != null) OnStopMoving(Focused);
		}


		/// <summary>
		/// Cards share indices with m_charms. Each card is shown and initialized only when its
		/// charm is unlocked at the last reached level.
		/// </summary>
		void InitActiveCards() {
			if (m_cards == null) {
				return;
			}
			int lastUnlockedLevelIndex = GameData.GetLastUnlockedLevelUnclamped();
			m_activeCards = new List<CharmCardBehaviour>();
			for(int i = 0; i < m_charms.Count; i++) {
				bool cardIsActive = m_charms[i].IsUnlockedIfPlayerReached(lastUnlockedLevelIndex);
				m_cards[i].gameObject.SetActive(cardIsActive);
				if (cardIsActive) {
					m_cards[i].Initialize(m_charms[i]);
					m_activeCards.Add(m_cards[i]);
				}
			}
		}
	}
}
