/*
 * Stand-in for the Unity engine's audio: sources that keep what they play and for how long,
 * clips with a name and length, and a mixer that keeps its snapshot weights. No sound is made.
 */
using UnityEngine;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;
        public bool loop;
        /// <summary>The last clip played with PlayOneShot, and when.</summary>
        public AudioClip lastOneShot;
        public float oneShotTime;
        bool playing;
        float startTime;

        /// <summary>True until the clip's length has played, or until Stop when it loops.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; oneShotTime = Time.time; }

        /// <summary>Plays the clip on a new "One shot audio" object there, which goes when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }

        internal override void OnWake()
        {
            if (playOnAwake && clip != null) Play();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        /// <summary>The snapshots and weights of the last transition.</summary>
        public AudioMixerSnapshot[] snapshots = new AudioMixerSnapshot[0];
        public float[] weights = new float[0];

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            this.snapshots = snapshots;
            this.weights = weights;
        }
    }
}
