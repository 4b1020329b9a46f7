/*
 * Keeps a fractional position on a ring of count cards. Drag moves the position directly, while
 * EndDrag, MoveToNext, MoveToPrev and SetFocused only set a target. Each Update eases the position
 * toward that target and returns each card's sideways offset, scale and brightness, all taken from
 * its angle on the ring. Listeners hear when spinning starts and stops and when the back-to-front
 * draw order changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Cards on a ring seen from the side. The position is in cards: the card whose index is nearest to it is at
/// the front; dragging moves it, and on release it spins to the nearest whole card.
/// </summary>
public class Carousel
{
	public struct ElementProps
	{
		public Vector3 position;
		public float scale;
		public float brightness;
	}

	const float Radius = 2, Speed = 8, BackScale = 0.6f, BackBrightness = 0.4f;

	readonly int m_count;
	float m_position, m_target;
	bool m_held, m_dragged;
	int[] m_sortingOrder = new int[0];

	public event Action OnChangeSortingOrder, OnStartSpinning, OnStopSpinning;

	public float RadiusMultiplier { get; set; } = 1;
	public bool Spinning { get; private set; }
	public int Focused => Wrap(Mathf.RoundToInt(m_position));
	public IEnumerable<int> SortingOrder => m_sortingOrder;

	public Carousel(int count, int focusedIndex)
	{
		m_count = count;
		// A negative index starts the ring at card 0.
		m_position = m_target = Math.Max(focusedIndex, 0);
	}

	/// <summary>
	/// The result stays in 0..count-1 even for negative input: with 5 cards, -1 gives (-1 + 5) % 5
	/// = 4.
	/// </summary>
	int Wrap(int i) => (i % m_count + m_count) % m_count;

	public void BeginDrag()
	{
		m_held = true;
		m_dragged = false;
	}

	public void Drag(float delta)
	{
		m_dragged = true;
		// Drag moves the target along with the position, so Update has no gap to close while the
		// card is held.
		m_target = m_position += delta;
		SetSpinning(true);
	}

	public void EndDrag()
	{
		// Only a real drag snaps to the nearest card; a press without movement keeps any target
		// set before it.
		if (m_dragged)
			m_target = MathF.Round(m_position);
		m_held = m_dragged = false;
	}

	/// <summary>
	/// Rounding the target, not the position, makes quick repeated presses count from where the
	/// ring is heading.
	/// </summary>
	public void MoveToNext() => MoveTo(MathF.Round(m_target) + 1);

	public void MoveToPrev() => MoveTo(MathF.Round(m_target) - 1);

	// Takes the shorter way round to the card.
	public void SetFocused(int index) => MoveTo(m_target + Mathf.Repeat(index - m_target + m_count / 2f, m_count) - m_count / 2f);

	void MoveTo(float target)
	{
		m_target = target;
		SetSpinning(true);
	}

	void SetSpinning(bool spinning)
	{
		if (Spinning == spinning)
			return;
		Spinning = spinning;
		(spinning ? OnStartSpinning : OnStopSpinning)?.Invoke();
	}

	public IEnumerable<ElementProps> Update(float dt)
	{
		// While a drag is under way the finger alone sets the position, and easing is skipped.
		if (!(m_held && m_dragged))
		{
			// The speed grows with distance but is at least one card a second: 2 cards away at dt
			// 0.1 gives max(16, 1) * 0.1 = 1.6 cards this frame.
			float step = Math.Max(Math.Abs(m_target - m_position) * Speed, 1) * dt;
			// When the gap is within one step the position lands exactly on the target instead of
			// overshooting it.
			m_position = Math.Abs(m_target - m_position) <= step ? m_target : m_position + Math.Sign(m_target - m_position) * step;
			if (m_position == m_target && Spinning)
			{
				// On arrival the position is brought back into 0..count-1, so it does not grow
				// without end. With 5 cards, target 7 becomes 2, and every angle stays the same
				// because they repeat every count cards.
				m_position = m_target = Wrap(Mathf.RoundToInt(m_target));
				SetSpinning(false);
			}
		}
		var depth = new float[m_count];
		var elements = new ElementProps[m_count];
		for (int i = 0; i < m_count; i++)
		{
			// The card at the position has angle 0 and depth 1 (front), and the card opposite it
			// has depth 0.
			float angle = (i - m_position) * 2 * MathF.PI / m_count;
			depth[i] = (MathF.Cos(angle) + 1) / 2;
			elements[i] = new ElementProps
			{
				position = new Vector3(MathF.Sin(angle) * Radius * RadiusMultiplier, 0, 0),
				scale = Mathf.Lerp(BackScale, 1, depth[i]),
				brightness = Mathf.Lerp(BackBrightness, 1, depth[i]),
			};
		}
		// Card indices are sorted from back to front, and listeners are told only when this order
		// differs from the last one.
		int[] order = Enumerable.Range(0, m_count).OrderBy(i => depth[i]).ToArray();
		if (!order.SequenceEqual(m_sortingOrder))
		{
			m_sortingOrder = order;
			OnChangeSortingOrder?.Invoke();
		}
		return elements;
	}
}
