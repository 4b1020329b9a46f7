/*
 * Activates and starts a particle system when an animation event passes id 1; any other id stops
 * it and then hides its object.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particleSystem;

    public void OnAnimationEvent(int id)
    {
        if (id==1)
        {
            _particleSystem.gameObject.SetActive(true);
            _particleSystem.Play();
        }
        else
        {
            _particleSystem.Stop();
            _particleSystem.gameObject.SetActive(false);
        }
    }
}
