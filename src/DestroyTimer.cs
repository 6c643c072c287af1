/*
 * Destroys its GameObject destroyAfterSeconds after Start, ten by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyTimer : MonoBehaviour {

    [SerializeField] private float destroyAfterSeconds = 10.0f;

    // Use this for initialization
    void Start() {
        StartCoroutine(DestroyRoutine());
    }

    private IEnumerator DestroyRoutine() {
        // WaitForSeconds runs on scaled time, so a zero time scale also holds the countdown.
        yield return new WaitForSeconds(destroyAfterSeconds);
        Destroy(gameObject);
    }
}
