using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace OBTETEC
{
/// <summary>
/// A piece on the board. It is made from BlockManager's prefab, gets its subclass through AddComponent and then
/// takes its cell in Setup. The object is named after its type so the screen print shows it.
/// </summary>
public abstract class Block : MonoBehaviour
{
	private const float c_FallDuration = 0.25f;

	protected Board m_Board;

	public BlockSpace Space { get; set; }
	public BlockType BlockType { get; private set; }
	public BlockEffect Effect { get; private set; }

	public static Sprite GetEffectSprite(BlockEffect _Effect)
	{
		return BlockManager.Instance.GetSprite(_Effect.ToString());
	}

	public virtual void Setup(Board _Board, BlockSpace _Space, BlockType _Type, bool _SpawnFade, BlockEffect _Effect, int _Param = 1)
	{
		m_Board = _Board;
		Space = _Space;
		BlockType = _Type;
		Effect = _Effect;
		name = _Type + (_Effect != BlockEffect.None ? " " + _Effect : "");
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		sr.sprite = BlockManager.Instance.GetSprite(_Type.ToString());
		sr.sortingOrder = BlockSpace.GetCorrectSortingOrder(_Board, _Space.Row);
		if (_SpawnFade)
			StartCoroutine(FadeIn(sr));
	}

	IEnumerator FadeIn(SpriteRenderer _Renderer)
	{
		for (float t = 0; t < c_FallDuration; t += Time.deltaTime)
		{
			_Renderer.color = new Color(1, 1, 1, t / c_FallDuration);
			yield return null;
		}
		_Renderer.color = Color.white;
	}

	public virtual bool IsMoveable() { return true; }
	public bool IsCaged() { return Effect == BlockEffect.Cage; }
	public bool IsPreWinReplaceableBlock() { return this is NormalBlock && Effect == BlockEffect.None; }

	// Coloured specials count their colour too: Bowl_Red is a Bowl goal and also a Red one; a caged block is also a Cage goal.
	private string[] TypeParts { get { return BlockType.ToString().Split('_'); } }
	public BlockType GetBlockSecondaryType() { return TypeParts.Length > 1 ? (BlockType)Enum.Parse(typeof(BlockType), TypeParts[1]) : BlockType.Empty; }
	public CollectGoal AsGoal() { return ToGoal(TypeParts[0]); }
	public CollectGoal AsSecondaryGoal() { return TypeParts.Length > 1 ? ToGoal(TypeParts[1]) : CollectGoal.None; }
	public CollectGoal AsEffectGoal() { return ToGoal(Effect.ToString()); }

	static CollectGoal ToGoal(string _Name)
	{
		CollectGoal goal;
		return Enum.TryParse(_Name, out goal) ? goal : CollectGoal.None;
	}

	/// <summary>Moves this block into _Target (which may be its own cell) and slides it there.</summary>
	public void MakeFallTo(BlockSpace _Target)
	{
		if (Space != null && Space.Content == this)
			Space.Content = null;
		_Target.Content = this;
		Space = _Target;
		GetComponent<SpriteRenderer>().sortingOrder = BlockSpace.GetCorrectSortingOrder(m_Board, _Target.Row);
		transform.DOMove(m_Board.BoardRoot.TransformPoint(_Target.Position + Vector3.back * 0.2f), c_FallDuration).SetEase(Ease.OutQuad);
	}
}
}
