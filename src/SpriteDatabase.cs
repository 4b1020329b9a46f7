using UnityEngine;

/// <summary>The reward sprites, one for each RewardSprites member, in the enum's order.</summary>
public class SpriteDatabase : MonoBehaviour
{
	[SerializeField] private Sprite[] m_Sprites;

	public Sprite Get(RewardSprites sprite)
	{
		return m_Sprites[(int)sprite];
	}
}
