/*
 * Keeps background music going by starting a random soundtrack clip whenever the AudioSource is
 * idle.
 */
using UnityEngine;

public class BackgroundSounds : MonoBehaviour {
    public AudioClip[] soundtrack;
    AudioSource audio;
    // Use this for initialization
    void Start() {
        audio = GetComponent<AudioSource>();
        // With playOnAwake set, the inspector's clip is already playing, so no random pick is made
        // here.
        if (!audio.playOnAwake) {
            audio.clip = soundtrack[UnityEngine.Random.Range(0, soundtrack.Length)];
            audio.Play();
        }
    }

    // Update is called once per frame
    void Update() {
        // When a clip ends, another random clip, possibly the same one, starts on the next frame.
        if (!audio.isPlaying) {
            audio.clip = soundtrack[UnityEngine.Random.Range(0, soundtrack.Length)];

            audio.Play();
        }
    }
}
