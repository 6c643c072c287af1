/*
 * Moves the camera rig toward a target at a capped speed, adds a fading shake on request, and
 * offsets a child camera with the right stick so the player can look ahead.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    [SerializeField]
    private Transform focusTransform;
    [SerializeField]
    private Transform childCamera;

    [SerializeField]
    private float cameraSpeed = 5;
    [SerializeField]
    private float maxDistanceFromPlayer = 10;
    [SerializeField]
    private float panningSpeed = 2.5f;

    private float cameraZDistance;
    private Vector2 currentFocusOffset = Vector2.zero;

    private float shakeIntensity;
    private float shakeDuration;
    private float shakeTime;

    private void Start()
    {
        // The starting z is kept because the follow only moves x and y.
        cameraZDistance = transform.position.z;
    }

    private void FixedUpdate()
    {
        if (!focusTransform)
        {
            return;
        }

        Vector2 currentPosition = transform.position;
        Vector2 focusPosition = focusTransform.position;
        Vector3 newPosition = Vector2.MoveTowards(currentPosition, focusPosition, cameraSpeed * Time.deltaTime);
        newPosition.z = cameraZDistance;
        transform.position = newPosition;

        if (shakeTime < shakeDuration)
        {
            shakeTime += Time.deltaTime;
            float percentage = shakeTime / shakeDuration;
            // Shake runs at full strength for the first 75% of its duration, then fades linearly:
            // 0.5 at 87.5% and 0 at the end.
            float intensity = 1 - Mathf.Clamp(4 * percentage - 3, 0f, 1f);
            float shakeX = Random.value * 2 - 1;
            float shakeY = Random.value * 2 - 1;
            shakeX *= shakeIntensity * intensity;
            shakeY *= shakeIntensity * intensity;
            // The offset is added after the follow move, so the next step continues from the
            // shaken position.
            transform.position += new Vector3(shakeX, shakeY);
        }
        Vector2 rightJoystickDirection = Vector2.zero;
        rightJoystickDirection.x += Input.GetAxis("RightHorizontal") * maxDistanceFromPlayer;
        rightJoystickDirection.y += Input.GetAxis("RightVertical") * maxDistanceFromPlayer;

        // The pan eases toward the stick target, up to maxDistanceFromPlayer on each axis, at
        // panningSpeed units per second.
        currentFocusOffset = Vector2.MoveTowards(currentFocusOffset, rightJoystickDirection, panningSpeed * Time.deltaTime);

        childCamera.localPosition = new Vector3(currentFocusOffset.x, currentFocusOffset.y, 0f);
    }

    public void Shake(float intensity, float duration)
    {
        shakeIntensity = intensity;
        shakeDuration = duration;
        shakeTime = 0;
    }
}
