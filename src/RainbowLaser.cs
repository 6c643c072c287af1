/*
 * Pickup that turns the laser Rainbow for a set time, swaps the player's sound clip, and runs a
 * side coroutine that spawns prefab copies from the hand while firing. When the time is up it
 * restores the previous colour and clip and stops the side coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainbowLaser : BasePowerup
{
    [SerializeField] float duration = 5.0f;

    [SerializeField] GameObject nyanPrefab = null;
    [SerializeField] AudioClip nyanSound = null;
    [SerializeField] float nyanCooldown = 0.25f;
    float lastNyanTime = 0;
    GameObject nyanParent;
    Coroutine nyanRoutine;

    /// <summary>
    /// Declares its own Start, so it must call base.Start to load the prompt prefab and the audio
    /// source.
    /// </summary>
    void Start()
    {
        base.Start();
        nyanParent = new GameObject("Nyan cats");
    }

    public override string GetName()
    {
        return "Rainbeam";
    }

    public override IEnumerator Execute(GameObject player)
    {
        // Any routine already stored on this instance is stopped before a new one starts, so this
        // pickup never runs two at once.
        if(nyanRoutine != null)
        {
            player.GetComponent<PlayerHealth>().StopCoroutine(nyanRoutine);
        }
        nyanRoutine = player.GetComponent<PlayerHealth>().StartCoroutine(NyanRoutine(player));

        var oldSound = player.GetComponent<AudioSource>().clip;
        player.GetComponent<AudioSource>().clip = nyanSound;
        player.GetComponent<AudioSource>().Play();

        var oldColor = player.GetComponent<PlayerWeapon>().GetColor();
        var oldType = player.GetComponentInChildren<Beam>().waveType;
        // Rainbow also doubles hitbox damage and locks the colour buttons until the restore below.
        player.GetComponent<PlayerWeapon>().SetColor(Common.LaserColor.Rainbow);
        yield return new WaitForSeconds(duration);

        player.GetComponent<PlayerWeapon>().SetColor(oldColor);
        player.GetComponent<PlayerHealth>().SetPowerupActive(false);

        player.GetComponent<AudioSource>().clip = oldSound;
        player.GetComponent<AudioSource>().Play();

        if (nyanRoutine != null)
        {
            player.GetComponent<PlayerHealth>().StopCoroutine(nyanRoutine);
        }
    }

    public IEnumerator NyanRoutine(GameObject player)
    {
        while(true)
        {
            // Spawns at most once per nyanCooldown seconds, and only while the weapon is firing.
            if(player.GetComponent<PlayerWeapon>().IsFiring() && Time.time > lastNyanTime + nyanCooldown)
            {
                GameObject nyan = Instantiate(
                nyanPrefab,
                player.GetComponent<PlayerWeapon>().handTransform.position,
                player.GetComponent<PlayerWeapon>().handTransform.rotation,
                nyanParent.transform
            );

                float angle = nyan.transform.rotation.eulerAngles.z;
                // eulerAngles.z lies in 0 to 360. Between 90 and 270 the copy faces left, so its y
                // scale is flipped to keep it upright.
                if (angle > 90 && angle < 270)
                {
                    Vector3 newScale = nyan.transform.localScale;
                    newScale.y = -newScale.y;
                    nyan.transform.localScale = newScale;
                }

                lastNyanTime = Time.time;
            }
            
            yield return new WaitForEndOfFrame();
        }
    }
}
