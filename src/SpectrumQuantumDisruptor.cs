/*
 * Pickup that turns on the hitbox's spectrum mode for a fixed duration, then turns it off and
 * frees the player's powerup slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpectrumQuantumDisruptor : BasePowerup
{
    [SerializeField] float duration = 5.0f;

    public override string GetName()
    {
        return "Spectrum Disruptor";
    }

    public override IEnumerator Execute(GameObject player)
    {
        player.GetComponent<PlayerWeapon>().GetHitBox().SetActiveSpectrumQuantum(true);
        yield return new WaitForSeconds(duration);
        player.GetComponent<PlayerWeapon>().GetHitBox().SetActiveSpectrumQuantum(false);
        player.GetComponent<PlayerHealth>().SetPowerupActive(false);
    }
}
