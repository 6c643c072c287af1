/*
 * Keeps its GameObject alive across scene loads from the moment it wakes.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

    // Use this for initialization
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update() {
        
    }
}
