/*
 * One frame after spawning, pushes every rigidbody near this object with a single impulse
 * explosion. The sibling ParticleSystemMultiplier's value scales the search radius, the force and
 * the upward lift together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour {
        public float          explosionForce = 4;

        // Use this for initialization
        IEnumerator Start () {
        	yield return null; // let any particles emitted on creation get gathered
	        var multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            // A multiplier of 0.5 gives a 5-unit radius.
            float radius = 10*multiplier;
            Collider[] cols = Physics.OverlapSphere(transform.position, radius);
            List<Rigidbody> rigidbodies = new List<Rigidbody>();
            foreach (Collider col in cols)
            {
                // Several colliders can share one rigidbody; the Contains check keeps each body
                // once, so none is pushed twice.
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }
            foreach (Rigidbody rb in rigidbodies)
            {
                // Upward modifier 1 × multiplier lifts bodies as well as pushing them outward.
                rb.AddExplosionForce(explosionForce*multiplier, transform.position, radius, 1.0f*multiplier, ForceMode.Impulse);
            }
        }
    }
}
