using UnityEngine;

namespace OBTETEC
{
/// <summary>Holds the shared block prefab (the Block subclass is added at run time) and the board sprites by name.</summary>
public class BlockManager : MonoBehaviourSingleton<BlockManager>
{
	public GameObject BlockPrefab;
	[SerializeField] private Sprite[] m_Sprites;

	public BlockManager Manager { get { return this; } }

	public Sprite GetSprite(string _Name)
	{
		return System.Array.Find(m_Sprites, s => s.name == _Name);
	}
}
}
