using UnityEngine;

// Stand-in for the audio output: there is no audio device, so each sound is logged as it would play.
public class SFXManager : MonoBehaviour
{
	public void Play(SFX _Sound)
	{
		Debug.Log("SFX " + _Sound);
	}

	public void PlayClick()
	{
		Debug.Log("SFX click");
	}
}
