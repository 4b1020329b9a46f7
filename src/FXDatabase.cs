/*
 * Get matches an FX member against the template names and gives null when no template has that
 * name. CamShake starts a coroutine that moves the main camera to a random offset every frame for
 * the shake duration, then puts it back where it started.
 */
using System.Collections;
using UnityEngine;

/// <summary>The effect templates, found by FX name, and the shake of the main camera.</summary>
public class FXDatabase : MonoBehaviourSingleton<FXDatabase>
{
	[SerializeField] private GameObject[] m_Effects;
	[SerializeField] private float m_Lifetime = 1f;
	[SerializeField] private float m_ShakeDuration = 0.3f;
	[SerializeField] private float m_ShakeStrength = 0.15f;

	public float Lifetime { get { return m_Lifetime; } }

	public GameObject Get(FX _Effect)
	{
		return System.Array.Find(m_Effects, e => e.name == _Effect.ToString());
	}

	public void CamShake()
	{
		StartCoroutine(Shake());
	}

	private IEnumerator Shake()
	{
		Transform cam = Camera.main.transform;
		// The rest position is taken once, so a camera move made during the shake is undone at the
		// end.
		Vector3 rest = cam.position;
		// Adding each frame's deltaTime makes the duration count seconds at any frame rate.
		for (float t = 0; t < m_ShakeDuration; t += Time.deltaTime)
		{
			cam.position = rest + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * m_ShakeStrength;
			yield return null;
		}
		cam.position = rest;
	}
}
