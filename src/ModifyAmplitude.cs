/*
 * Pickup that shifts the player's beam amplitude by a fixed step, clamped to a range, then clears
 * the active-powerup flag one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModifyAmplitude : BasePowerup
{
    [SerializeField] float modifier = 0.5f;
    [SerializeField] float minimumModifier = 0.5f;
    [SerializeField] float maximumModifier = 1.5f;
    [SerializeField] string powerupName = "Amplitude Modifier";

    public override string GetName()
    {
        return powerupName;
    }

    public override IEnumerator Execute(GameObject player)
    {
        // Example with the defaults: amplitude 1.2 + 0.5 = 1.7, which is clamped down to 1.5.
        player.GetComponent<PlayerWeapon>().GetBeam().amplitude = Mathf.Clamp(player.GetComponent<PlayerWeapon>().GetBeam().amplitude + modifier, minimumModifier, maximumModifier);

        yield return new WaitForEndOfFrame();
        player.GetComponent<PlayerHealth>().SetPowerupActive(false);
    }
}
