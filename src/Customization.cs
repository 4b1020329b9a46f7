using UnityEngine;

/// <summary>Dresses the booster cat: a skin of the player's (normal or premium list), or -1 for the default look.</summary>
public class Customization : MonoBehaviour
{
	[SerializeField] private SpriteRenderer m_Renderer;
	[SerializeField] private Sprite m_Default;
	[SerializeField] private Sprite[] m_NormalSkins;
	[SerializeField] private Sprite[] m_PremiumSkins;

	public void SetSkin(int _SkinId, bool _Instant, SkinType _Type)
	{
		Sprite[] skins = _Type == SkinType.Premium ? m_PremiumSkins : m_NormalSkins;
		m_Renderer.sprite = _SkinId >= 0 && _SkinId < skins.Length ? skins[_SkinId] : m_Default;
	}
}
