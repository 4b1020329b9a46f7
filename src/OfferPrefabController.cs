using UnityEngine;
using UnityEngine.UI;

// A home-screen offer of a catalogue pack: placed in its slot, it opens the shop where the pack is featured.
public class OfferPrefabController : MonoBehaviour
{
	public int m_PackID;
	[SerializeField] Button m_Button;
	[SerializeField] float m_SlotSpacing = 160f;

	public void Init(int slotIndex, int packId)
	{
		m_PackID = packId;
		name = "Offer" + packId;
		transform.localPosition = new Vector3(0f, -slotIndex * m_SlotSpacing, 0f);
		m_Button.onClick.AddListener(() => ShopManager.Instance.ShowShopMenu());
	}
}
