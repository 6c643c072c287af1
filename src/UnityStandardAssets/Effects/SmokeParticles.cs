/*
 * When it starts, plays one extinguish clip picked at random on this object's AudioSource.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects 
{
    public class SmokeParticles : MonoBehaviour
    {   // used to randomly choose an extinguish sound, while smoke is rising away from the destroyed crate
        public AudioClip[] extinguishSounds;


        // Use this for initialization
        void Start () 
        {
            // Range with ints excludes the upper bound, so any index is valid, but the array needs
            // at least one clip.
            GetComponent<AudioSource>().clip = extinguishSounds[UnityEngine.Random.Range (0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
