/*
 * Pickup that raises the beam speed within a range and scales the weapon's damage cooldown
 * inversely to that speed. It frees the powerup slot a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModifySpeed : BasePowerup
{
    [SerializeField] float modifier = 0.1f;
    [SerializeField] float minimumModifier = 4.0f;
    [SerializeField] float maximumModifier = 6.0f;
    [SerializeField] string powerupName = "Speed Modifier";

    public override string GetName()
    {
        return powerupName;
    }

    public override IEnumerator Execute(GameObject player)
    {
        float curSpeed = Mathf.Clamp(player.GetComponent<PlayerWeapon>().GetBeam().speed + modifier, minimumModifier, maximumModifier);
        player.GetComponent<PlayerWeapon>().GetBeam().speed = curSpeed;

		// A faster beam gives a shorter cooldown: with baseSpeed 5 and speed 5.1, the factor of
		// about 0.98 turns a 0.1 base cooldown into about 0.098.
		float curSpeedFactor = player.GetComponent<PlayerWeapon>().GetBeam().baseSpeed / curSpeed;
		float newCooldown = player.GetComponent<PlayerWeapon>().GetBaseDamageCooldown() * curSpeedFactor;
		player.GetComponent<PlayerWeapon>().SetDamageCooldown(newCooldown);

		yield return new WaitForEndOfFrame();
        player.GetComponent<PlayerHealth>().SetPowerupActive(false);
    }
}
