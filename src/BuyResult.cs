using UnityEngine;
using UnityEngine.UI;

// Tells the player how a purchase ended.
public class BuyResult : Menu
{
	[SerializeField] Text m_Text;

	public void UpdateText(string text)
	{
		m_Text.text = text;
	}
}
