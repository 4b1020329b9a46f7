using UnityEngine;

/// <summary>The premium cats' sprites, one for each PremiumCat member, in the enum's order.</summary>
public class PremiumCatManager : MonoBehaviourSingleton<PremiumCatManager>
{
	[SerializeField] private Sprite[] m_CatSprites;

	public static Sprite GetCatSprite(PremiumCat cat)
	{
		return Instance.m_CatSprites[(int)cat];
	}
}
