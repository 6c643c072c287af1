/*
 * Scales the start size, speed and lifetime of every particle system under this object by one
 * multiplier. It then clears and restarts each system so the new values apply from the first
 * particle.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;

    	// Use this for initialization
    	void Start () {
            var systems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in systems)
            {
                var main = system.main;
                main.startSizeMultiplier *= multiplier;
                main.startSpeedMultiplier *= multiplier;
                // particle systems don't like lifetime values of zero, so make sure it's always > 0
                main.startLifetimeMultiplier *= Mathf.Lerp(multiplier, 1, 0.5f);
                // Clear drops particles emitted before the scaling, so none show at the old size.
                system.Clear();
                system.Play();
            }
    	}
    }
}
