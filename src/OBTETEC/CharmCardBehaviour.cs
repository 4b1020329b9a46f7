/*
 * Fills one charm card from a Charm with its localized name and description, icon, normal or
 * premium background, and the block counts for the current and next level. Initialize stores the
 * charm. RefreshLevel draws the counts and level pegs. OnEnable redraws from the stored charm
 * because refreshing starts a coroutine, which an inactive card cannot run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace OBTETEC {
	public class CharmCardBehaviour : MonoBehaviour
	{
		[Header("Assets")]
		[SerializeField] Sprite LevelPegOn;
		[SerializeField] Sprite LevelPegOff;
		[SerializeField] Sprite LevelPegGlowing;
		[SerializeField] Sprite BackgroundNormal;
		[SerializeField] Sprite BackgroundPremium;

		[Header("Local refs")]
		[SerializeField] Text m_name;
		[SerializeField] Text m_description;
		[SerializeField] Text m_triggerBlockCount;
		[SerializeField] Text m_triggerBlockNextLevelCount;
		[SerializeField] RectTransform m_triggerBlockNextLevelGroup;
		[SerializeField] Image[] m_levelPegs;
		[SerializeField] Image m_icon;
		[SerializeField] Image m_background;
		[SerializeField] Text m_unlockedText;

		/// <summary>
		/// Set at the end of Initialize; until then OnEnable skips the refresh.
		/// </summary>
		OBTETEC.Charms.Charm m_charm;

		public Image BackgroundImage {
			get { return m_background; }
		}

		void OnEnable()
		{
			if(m_charm != null) {
				RefreshLevel(m_charm);
			}
		}

		public void Initialize(OBTETEC.Charms.Charm data)
		{
			m_name.text = I2.Loc.ScriptLocalization.Get(data.GetNameKey());
			m_icon.sprite = data.GetSprite();
			m_background.sprite = (!data.IsPremium ? BackgroundNormal : BackgroundPremium);

			if (m_description) {
				m_description.text = I2.Loc.ScriptLocalization.Get(data.GetDescriptionKey());
			}

			// StartCoroutine inside RefreshLevel needs an active object, so an inactive card is
			// refreshed later by OnEnable.
			if (gameObject.activeInHierarchy) {
				RefreshLevel(data);
			}

			m_icon.color = m_icon.sprite==null ? Color.clear : Color.white;

			m_charm = data;
		}

		/// <summary>
		/// Returns the world position of the highest lit peg, which glows after an upgrade, or
		/// Vector3.zero when the card has no unlocked text or no pegs.
		/// </summary>
		public Vector3 RefreshLevel(OBTETEC.Charms.Charm charm, bool justBeenUpgraded = false) {
			int levelCount = charm.GetRequiredBlockCount(charm.GetLevel());

			m_triggerBlockCount.text = levelCount.ToString();

			if (m_unlockedText && m_levelPegs.Length>0) {
				int nextLevelCount = charm.GetRequiredBlockCount(charm.GetLevel()+1);
				// If the next level needs the same block count, there is treated as no next level
				// and that group is hidden.
				bool hasNextLevel = (nextLevelCount!=levelCount);
				m_triggerBlockNextLevelGroup.gameObject.SetActive(hasNextLevel);
				if (hasNextLevel) {
					m_triggerBlockNextLevelCount.text = nextLevelCount.ToString();
				}

				StartCoroutine(RefreshLayoutHackittyHack());

				// The pegs show only once the charm has been shown to the user; until then the
				// unlocked text replaces them.
				bool charmIsPurchased = charm.HasBeenShownToUser;
				m_unlockedText.gameObject.SetActive(!charmIsPurchased);

				foreach(Image levelPeg in m_levelPegs) {
					levelPeg.enabled = charmIsPurchased;
				}
				Image levelPegToAnimate = m_levelPegs[0];
				for(int i = 0; i < m_levelPegs.Length; i++) {
					// Peg i is lit when i is at most the level, so level 2 lights pegs 0 to 2 and
					// peg 2 is the one returned. Peg 0 is kept if no peg lights.
					bool pegIsLit = i <= charm.GetLevel();
					m_levelPegs[i].sprite = (!pegIsLit ? LevelPegOff : LevelPegOn);
					if (pegIsLit) {
						levelPegToAnimate = m_levelPegs[i];
					}
				}
				if (justBeenUpgraded) {
					levelPegToAnimate.sprite = LevelPegGlowing;
				}
				return levelPegToAnimate.transform.position;
			}
			return default(Vector3);
		}

		/// <summary>
		/// A brightness of 0 gives black, 1 gives white and 0.5 gives mid grey.
		/// </summary>
		public void SetBrightness(float brightness) {
			m_background.color = Color.Lerp(Color.black, Color.white, brightness);
		}

		/// <summary>
		/// Switches the count's parent off and on over three frames and leaves it active.
		/// </summary>
		IEnumerator RefreshLayoutHackittyHack() {
			m_triggerBlockCount.transform.parent.gameObject.SetActive(false);
			yield return null;
			m_triggerBlockCount.transform.parent.gameObject.SetActive(true);
			yield return null;
			m_triggerBlockCount.transform.parent.gameObject.SetActive(false);
			yield return null;
			m_triggerBlockCount.transform.parent.gameObject.SetActive(true);
		}
	}
}
