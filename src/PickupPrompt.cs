/*
 * Floats the object upward, and its rise per physics step keeps growing.
 */
using UnityEngine;

public class PickupPrompt : MonoBehaviour {

    private float velocity;

	void FixedUpdate () {
        velocity += Time.deltaTime * 0.015f;
        transform.position = transform.position + new Vector3(0, velocity);
	}
}
