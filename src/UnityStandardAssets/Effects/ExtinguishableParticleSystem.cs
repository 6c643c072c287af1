/*
 * Lets a caller stop every particle system under this object from emitting. Particles already
 * alive keep going until their lifetime ends.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExtinguishableParticleSystem : MonoBehaviour {
        private ParticleSystem[] m_Systems;
        public float multiplier = 1f;

        // Use this for initialization
        void Start () {
            m_Systems = GetComponentsInChildren<ParticleSystem>();
        }


        /// <summary>
        /// Relies on Start having filled m_Systems, so it must not run before this component
        /// starts.
        /// </summary>
        public void Extinguish()
        {
            foreach (ParticleSystem system in m_Systems)
            {
                ParticleSystem.EmissionModule em = system.emission;
                em.enabled = false;
            }
        }
    }
}
