using UnityEngine;
using UnityEngine.UI;

// A catalogue tile: its price, the "was" price of its alternative product, and one VisualReward per item.
public class ShopBuyableTile : ShopInteractableTile
{
	[SerializeField] Text m_Price;
	[SerializeField] Text m_AlternativePrice;
	[SerializeField] Transform m_Items;
	[SerializeField] VisualReward m_ItemTemplate;

	public void InitData(ShopTileData data)
	{
		name = "Tile" + data.Id;
		m_Price.text = data.LocalizedPrice;
		m_AlternativePrice.text = data.AlternativeProductLocalizedPrice;
		m_AlternativePrice.gameObject.SetActive(!string.IsNullOrEmpty(data.AlternativeProductLocalizedPrice));
		m_ItemTemplate.gameObject.SetActive(false);
		foreach (RewardStack item in data.Items)
		{
			VisualReward reward = Instantiate(m_ItemTemplate, m_Items);
			reward.gameObject.SetActive(true);
			reward.Init(item);
		}
	}
}
