/*
 * Replays the attached particle system from its start, stopping it first so that a running effect
 * restarts.
 */
using UnityEngine;

public class ParticlePlay : MonoBehaviour
{
    public ParticleSystem _particle;

    void Awake()
    {
        _particle = GetComponent<ParticleSystem>();
    }

    public void playPtcl()
    {
        _particle.Stop();
        _particle.Play();
    }
}
