/*
 * Replays the cached ParticleSystem as a single burst of coinNum particles at time zero, after
 * stopping it and clearing any particles still shown.
 */
using UnityEngine;

public class CoinBurstParticle : MonoBehaviour
{
    ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    public void PlayBurst(int coinNum)
    {
        particle.Stop();
        particle.Clear();

        ParticleSystem.Burst burst = new ParticleSystem.Burst(0.0f, (short)coinNum);
        particle.emission.SetBursts(new[] {
            burst
        });
        particle.Play();
    }
}
