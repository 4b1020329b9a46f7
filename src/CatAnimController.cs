using UnityEngine;

/// <summary>The cat beside the board: Play jumps to a state, PlayAnim blends into it; after a while without activity it plays its idle.</summary>
public class CatAnimController : MonoBehaviour
{
	[SerializeField] private Animator m_Animator;
	[SerializeField] private float m_IdleDelay = 8f;

	private float m_LastActivityTime;

	public void Play(string _State)
	{
		m_Animator.Play(_State);
	}

	public void PlayAnim(string _State)
	{
		m_Animator.CrossFade(_State, 0.1f);
	}

	public void ResetLastActivityTime()
	{
		m_LastActivityTime = Time.time;
	}

	public void StartLevel()
	{
		Play("StartLevel");
		ResetLastActivityTime();
	}

	private void Update()
	{
		if (Time.time - m_LastActivityTime > m_IdleDelay)
		{
			PlayAnim("Idle");
			ResetLastActivityTime();
		}
	}
}
