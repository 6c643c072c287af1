/*
 * Lowers the attached AudioSource's volume by 0.02 each second, so full volume fades out over
 * fifty seconds.
 */
using UnityEngine;

public class VolumeFade : MonoBehaviour {
    private AudioSource audioSource;

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
        audioSource.volume -= 0.02f * Time.deltaTime;
	}
}
