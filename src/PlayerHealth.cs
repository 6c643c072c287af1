/*
 * Tracks player health and reacts to each hit. DealDamage moves the player onto PlayerMovement's
 * dashing layer, shakes the camera, subtracts the damage and restarts the blink and rumble
 * coroutines; the blink coroutine later restores the regular layer. Dying bursts the sprites into
 * particles and spawns the post-death prefab.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerHealth : MonoBehaviour
{
    [SerializeField]
    private float health = 50;
    [SerializeField]
    private float vibrationStrength = 100;

    SpriteRenderer spriteRenderer;
    private bool isFlashing = false;
    Audio audioscript;

    public Image hpBar;
    public Image hpBarFiller;
    private bool powerupActive = false;

    float startHP;
    float currentPerc;

    private Coroutine damageTakenCoroutine;
    private Coroutine vibrateControllerCoroutine;

    public bool IsFlashing()
    {
        return isFlashing;
    }

    public bool GetPowerupActive()
    {
        return powerupActive;
    }

    public void SetPowerupActive(bool active)
    {
        powerupActive = active;
    }

    private void Start()
    {
        spriteRenderer = transform.FindChild("Body").GetComponent<SpriteRenderer>();
        audioscript = FindObjectOfType<Audio>();
        startHP = health;
        
    }
    public void DealDamage(float damage)
    {
        isFlashing = true;
        // While isFlashing is true, PlayerMovement also refuses to start a dash.
        gameObject.layer = LayerMask.NameToLayer(GetComponent<PlayerMovement>().dashingLayer);
        FindObjectOfType<PlayerCamera>().Shake(0.7f, 0.3f);
        health -= damage;

        // Because each hit restarts the coroutines, only the latest hit's coroutine restores the
        // layer and clears isFlashing.
        if (damageTakenCoroutine != null)
        {
            StopCoroutine(damageTakenCoroutine);
        }
        damageTakenCoroutine = StartCoroutine(OnDamageTaken());

        if (vibrateControllerCoroutine != null)
        {
            StopCoroutine(vibrateControllerCoroutine);
        }
        vibrateControllerCoroutine = StartCoroutine(VibrateController());

        // Health of exactly 0 survives; only a negative value kills.
        if (health < 0)
        {
            OnDied();
        }
    }

    private IEnumerator VibrateController()
    {
        for (int i = 0; i < 20; ++i)
        {
            // Rumble falls linearly over 20 frames from the full vibrationStrength to one
            // twentieth of it, then stops.
            float vibration = ((20 - i) / 20.0f) * vibrationStrength;
            XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, vibration, vibration);
            yield return new WaitForEndOfFrame();
        }
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0, 0);
    }

    private IEnumerator OnDamageTaken()
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
       
        bool visible = false;

        // This is the fill ratio of current to starting health; for example, 25 of 50 gives 0.5.
        currentPerc = health / startHP;
        hpBarFiller.fillAmount = currentPerc;
        Debug.Log(currentPerc);

        // Eight toggles 0.05 seconds apart blink the sprites for 0.4 seconds, starting hidden and
        // ending visible.
        for (int i = 0; i < 8; ++i)
        {
            foreach (SpriteRenderer sr in renderers)
            {
                sr.enabled = visible;
            }
            visible = !visible;
            yield return new WaitForSeconds(0.05f);
        }

        gameObject.layer = LayerMask.NameToLayer(GetComponent<PlayerMovement>().regularLayer);
        isFlashing = false;
    }

    private void OnDied()
    {
        // Only active ExplodePixels children burst, each for 5 to 5.5 seconds.
        ExplodePixels[] pixels = GetComponentsInChildren<ExplodePixels>(false);
        for (int i = 0; i < pixels.Length; ++i)
        {
            pixels[i].Emit(5);
        }
        Instantiate(Resources.Load<GameObject>("Prefabs/PlayerPostDeath"));
        Destroy(gameObject);
    }
}
