/*
 * Pickup that turns on the hitbox's wave mode, hitting every enemy while anything is in the beam,
 * for a fixed duration. It then turns the mode off and frees the powerup slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveQuantumDisruptor : BasePowerup
{
    [SerializeField] float duration = 5.0f;

    public override string GetName()
    {
        return "Wave Disruptor";
    }

    public override IEnumerator Execute(GameObject player)
    {
        player.GetComponent<PlayerWeapon>().GetHitBox().SetActiveWaveQuantum(true);
        yield return new WaitForSeconds(duration);
        player.GetComponent<PlayerWeapon>().GetHitBox().SetActiveWaveQuantum(false);
        player.GetComponent<PlayerHealth>().SetPowerupActive(false);
    }
}
