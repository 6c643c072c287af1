/*
 * Moves the master mixer between snapshot blends for menu and game. On Awake it collects every
 * AudioSource in the scene and keeps their GameObjects alive across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Audio : MonoBehaviour {
    public List<AudioSource> audioSources;
    // audio
    public AudioMixer masterMixer;
    public AudioMixerGroup gameAudioGroup;
    public AudioMixerGroup menuAudioGroup;
    public AudioMixerGroup sfxAudioGroup;
    public AudioMixerSnapshot[] menuToGame;
    public AudioMixerSnapshot[] gameToMenu;
    public float[] zeroOne;
    public float[] oneZero;

    bool menu;
    // Use this for initialization
    void Awake() {
        // Only sources that exist at Awake are gathered; ones created later are not added.
        AudioSource[] audioSourceArray = FindObjectsOfType<AudioSource>();
        foreach (var audioSource in audioSourceArray) {
            audioSources.Add(audioSource);
            DontDestroyOnLoad(audioSource.gameObject);
        }
    }

    void Start() {
    }

    public void MenuToGame() {
        // Weights pair with snapshots by index, so zeroOne must be as long as menuToGame.
        masterMixer.TransitionToSnapshots(menuToGame, zeroOne, 1.25f);
        menu = false;
    }

    public void GameToMenu() {
        // Uses the same snapshots as MenuToGame but with the oneZero weights over 1.5 seconds, and
        // leaves menu unchanged.
        masterMixer.TransitionToSnapshots(menuToGame, oneZero, 1.5f);
    }
}
