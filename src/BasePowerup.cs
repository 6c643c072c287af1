/*
 * Base class for pickups. When a player without an active powerup touches one, it plays a sound,
 * spawns a floating name prompt and starts the subclass's Execute coroutine on the player's
 * PlayerHealth. It then destroys itself and marks the powerup active. Subclasses override GetName
 * and Execute. Each shown subclass clears the active flag at the end of Execute, which lets the
 * player take another pickup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasePowerup : MonoBehaviour
{
    GameObject promptPrefab;
    public AudioClip pickupSFX;
    AudioSource audioSource;

    protected void Start()
    {
        promptPrefab = Resources.Load<GameObject>("Prefabs/PickupPrompt");
        audioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" && !collision.GetComponent<PlayerHealth>().GetPowerupActive())
        {
            if (audioSource != null)
            {
                AudioSource.PlayClipAtPoint(pickupSFX, transform.position);
            }

            GameObject prompt = Instantiate(
                promptPrefab,
                transform.position + new Vector3(0, 6),
                Quaternion.identity
                );

            TextMesh text = prompt.GetComponent<TextMesh>();
            text.text = GetName();

            // The coroutine runs on PlayerHealth, so it keeps running after this pickup object is
            // destroyed on the next line.
            collision.GetComponent<PlayerHealth>().StartCoroutine(Execute(collision.gameObject));
            Destroy(gameObject);
            collision.GetComponent<PlayerHealth>().SetPowerupActive(true);
        }
    }

    public virtual string GetName()
    {
        return "Null";
    }

    public virtual IEnumerator Execute(GameObject player)
    {
        yield return new WaitForEndOfFrame();
    }
}
