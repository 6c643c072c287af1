/*
 * Moves the object along its local right axis at movementSpeed units per second and pins z to 0.
 */
using UnityEngine;

public class MoveForward : MonoBehaviour {

    [SerializeField]
    private float movementSpeed = 5;
	
	// Update is called once per frame
	void Update () {
        Vector3 position = transform.position;
        position += transform.right * movementSpeed * Time.deltaTime;

        transform.position = new Vector3(position.x, position.y, 0);
    }
}
