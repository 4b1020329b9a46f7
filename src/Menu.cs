/*
 * Base of the menus that MenuManager drives. OpenWindow and CloseWindow call the virtual hooks
 * that subclasses override. By default a menu blocks actions and closes itself when the close
 * button or overlay is clicked. Utils shows a duration as one whole unit.
 */
using System;
using UnityEngine;
using Zenject;

public class Menu : MonoBehaviour
{
	[Inject] protected SFXManager _sfxManager;

	protected int m_CurrentLevel;

	public virtual bool HudCatInFrontOfOverlay { get { return false; } }

	protected virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void OpenWindowInternal()
	{
	}

	protected virtual void CloseWindowInternal()
	{
	}

	internal void OpenWindow()
	{
		OpenWindowInternal();
	}

	internal void CloseWindow()
	{
		CloseWindowInternal();
	}

	public virtual void OnCloseButtonOrOverlayClicked()
	{
		MenuManager.Instance.CloseMenu(this);
	}

	public virtual bool BlockAction()
	{
		return true;
	}

	public void Stack()
	{
		MenuManager.Instance.StackMenu(this);
	}

	protected void BackToMap()
	{
		LevelManager.Instance.BackToMap();
	}

	protected static class Utils
	{
		public static void FormatDurationFancy(TimeSpan duration, out int amount, out string units)
		{
			if (duration.TotalDays >= 1)
			{
				// Whole days are truncated, so 1.9 days gives 1 "day".
				amount = (int)duration.TotalDays;
				units = amount == 1 ? "day" : "days";
			}
			else if (duration.TotalHours >= 1)
			{
				amount = (int)duration.TotalHours;
				units = amount == 1 ? "hour" : "hours";
			}
			else
			{
				// Under an hour, minutes round up, so 30 seconds gives 1 "minute". A negative
				// duration gives 0 "minutes".
				amount = Math.Max(0, (int)Math.Ceiling(duration.TotalMinutes));
				units = amount == 1 ? "minute" : "minutes";
			}
		}
	}
}
