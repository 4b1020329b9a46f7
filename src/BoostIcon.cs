/*
 * Fills one boost slot with that boost's sprite from the BoostShop menu and the player's saved
 * count of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostIcon : MonoBehaviour
{
	[SerializeField] private BoostType m_Type;
	[SerializeField] private Image m_Icon;
	[SerializeField] private Text m_Count;

	public void InitBoost()
	{
		m_Icon.sprite = MenuManager.Instance.GetMenu<BoostShop>().GetBoostSprite(m_Type);
		m_Count.text = InitScript.Instance.GetBoost(m_Type).ToString();
	}
}
