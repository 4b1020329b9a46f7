/*
 * Reveals dupe reward cards one at a time in a coroutine. Each card flies to an end point, moves
 * sideways, turns over to show its loot, settles into a row and grants the loot. After that the
 * charm upgrade menu is queued if charms are waiting. Closing the menu stops the coroutine and
 * destroys the cards it spawned.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace OBTETEC.Charms
{
    public class MenuCharmsDupesReward : Menu
    {
        #region Injected
        [Inject] private LootManager i_lootMgr = null;
        #endregion

        [SerializeField] private Transform _cardParent = null;
        [SerializeField] private Transform _cardEndPos = null;

        private Coroutine m_corout = null;
        /// <summary>
        /// Holds the spawned cards by loot index so that CloseWindowInternal can destroy them.
        /// </summary>
        private StarChestCard[] m_cards = new StarChestCard[3];

        protected override void OpenWindowInternal()
        {
            base.OpenWindowInternal();

            m_corout = StartCoroutine(SpawnCards());
        }

        protected override void CloseWindowInternal()
        {
            base.CloseWindowInternal();

            // The card loop runs whether or not the coroutine finished, so a slot may still be
            // empty or hold a card that is already destroyed.
            StopCoroutine(m_corout);
            foreach (StarChestCard card in m_cards)
                if (card != null)
                    Destroy(card.gameObject);
        }

        public IEnumerator SpawnCards()
        {
            Loot[] loots = i_lootMgr.GetDupesReward(3);

            for (int lootID = 0; lootID < loots.Length; lootID++)
            {
                StarChestCard card = Instantiate(loots[lootID].GetCardPrefab(), _cardParent, false);
                card.transform.localPosition = Vector3.zero;
                m_cards[lootID] = card;

                Renderer backgroundRenderer = card.transform.Find("FX").GetChild(0).GetComponentInChildren<Renderer>();
                Renderer FXRenderer = backgroundRenderer.transform.GetChild(0).GetComponentInChildren<Renderer>();
                // Each later card is raised one more sorting step, so it draws over the earlier
                // ones. The card's own Canvas sits one above its background.
                backgroundRenderer.sortingOrder += lootID + 1;
                FXRenderer.sortingOrder += lootID + 1;

                Canvas canvas = card.gameObject.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingLayerName = backgroundRenderer.sortingLayerName;
                canvas.sortingOrder = backgroundRenderer.sortingOrder + 1;

                Tweener tween = card.transform.DOMove(_cardEndPos.position, card.AppearLength).SetEase(Ease.OutExpo);
                yield return tween.WaitForCompletion();

                float tempX = 0;
                // Picks a sideways nudge from the card's place in the row. With 3 loots the half
                // is 1, so card 0 gets +1, card 1 gets 0 and card 2 gets -1.
                if (lootID < loots.Length / 2)
                    tempX = 1;
                else if (lootID > loots.Length / 2)
                    tempX = -1;

                card.transform.DOMoveX(tempX * 0.8f, card.MidTurnLength * 2).SetRelative();

                _sfxManager.Play(SFX.gameBoardSlideIn);

                // The turn happens halfway through the 2 × MidTurnLength sideways move.
                yield return new WaitForSeconds(card.MidTurnLength);

                card.Turn(loots[lootID]);

                yield return new WaitForSeconds(card.MidTurnLength);

                float spacing = 1.7f;
                // Sets final world x positions 1.7 apart. For 3 cards these are -1.7, 0 and 1.7.
                card.transform.DOMoveX(-spacing + spacing * lootID, card.SettleLength);

                yield return new WaitForSeconds(card.SettleLength * 0.7f);

                // The loot is granted at 70% of the settle time, before the settle move ends.
                loots[lootID].Obtain(card.transform.position);
            }

            MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<MenuCharmsUpgrade>().QueueMenuIfCharmsQueued();
        }
    }
}
