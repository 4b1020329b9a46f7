/*
 * Runs a stored callback at the end of the frame after the claim button is clicked, and listens
 * only while enabled.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;

public class CatUnlockedBehaviour : MonoBehaviour
{
	[SerializeField]
	private Button ClaimButton;
	private Action m_callback;

	void OnEnable()
	{
		// Pairing the subscription with OnDisable avoids stacking duplicate listeners across
		// enable cycles.
		ClaimButton.onClick.AddListener(HandleClickClaim);
	}

	void OnDisable()
	{
		ClaimButton.onClick.RemoveListener(HandleClickClaim);
	}

	public void SetCallback(Action callback)
	{
		m_callback = callback;
	}

	void HandleClickClaim()
	{
		StartCoroutine(Plop());
	}

	IEnumerator Plop()
	{
		// The callback runs at frame end, not inside the click handler.
		yield return new WaitForEndOfFrame();
		m_callback();
	}
}
