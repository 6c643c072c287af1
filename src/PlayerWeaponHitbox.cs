/*
 * Tracks objects inside the beam trigger along with the time each one entered. On each DealDamage
 * call from PlayerWeapon it applies damage that grows with how long the target has stayed in the
 * beam. Two powerup flags widen the targets. Spectrum mode hits every enemy sharing a weakness
 * colour with something in the beam, and wave mode hits every enemy while anything is in the beam.
 * Spectrum is checked first, so it takes precedence if both are set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerWeaponHitbox : MonoBehaviour
{
    bool activeSpectrumQuantum = false;
    bool activeWaveQuantum = false;

    /// <summary>
    /// Pairs of entry time and object. When an object leaves the trigger it is removed from this
    /// list and its regeneration restarts.
    /// </summary>
    List<KeyValuePair<float, GameObject>> hitObjects = new List<KeyValuePair<float, GameObject>>();
    List<int> destroyedObjectIndexes = new List<int>();

    public void SetActiveSpectrumQuantum(bool active)
    {
        activeSpectrumQuantum = active;
    }

    public void SetActiveWaveQuantum(bool active)
    {
        activeWaveQuantum = active;
    }

    public void DealDamage(float damage, Common.LaserColor laserColor, float colorWeaknessModifier)
    {
        //Check for destroyed objects
        destroyedObjectIndexes.Clear();

        if(laserColor == Common.LaserColor.Rainbow) {
            // Rainbow doubles base damage before any weakness multiplier, and it also counts as
            // matching every weakness below.
            damage *= 2.0f;
        }

        for (int i = 0; i < hitObjects.Count; i++)
        {
            if (hitObjects[i].Value == null)
            {
                destroyedObjectIndexes.Add(i);
            }
        }

        for (int i = 0; i < destroyedObjectIndexes.Count; i++)
        {
            // Each earlier removal shifts later items left by one, so the stored index is reduced
            // by i: nulls at 1 and 3 remove index 1, then index 3-1 = 2.
            hitObjects.RemoveAt(destroyedObjectIndexes[i] - i);
        }

        //SPECTRUM QUANTUM
        if (activeSpectrumQuantum)
        {
            List<Common.LaserColor> handledColors = new List<Common.LaserColor>();

            for (int i = 0; i < hitObjects.Count; i++)
            {
                if (hitObjects[i].Value == null)
                {
                    continue;
                }
                // Each weakness colour is handled once. Every enemy of that colour uses the entry
                // time of the first in-beam object with that colour.
                Common.LaserColor color = hitObjects[i].Value.GetComponent<EnemyHealth>().GetColorWeakness();

                if (handledColors.Contains(color) == false)
                {
                    //Handle objects hit
                    float hitTime = hitObjects[i].Key;

                    GameObject[] enemies = EnemySpawner.instance.GetEnemiesByColor(color);

                    foreach (GameObject enemy in enemies)
                    {

                        //hitting a dead enemy
                        if (enemy == null) {
                            continue;
                        }

                        // Damage grows linearly with time in the beam. An enemy that entered 0.5 s
                        // ago, with damage 10 (rainbow from 5), takes 5; times a 1.25 weakness
                        // modifier that becomes 6.25.
                        float tickDamage = (Time.time - hitTime) * damage;
                        EnemyHealth healthScript = enemy.GetComponent<EnemyHealth>();

                        healthScript.StopRegen();

                        if (healthScript.GetColorWeakness() == laserColor || laserColor == Common.LaserColor.Rainbow)
                        {
                            tickDamage *= colorWeaknessModifier;
                            healthScript.enableMulti = true;
                        }
                        
                        // After both tests, enableMulti is true only when the weakness equals the
                        // laser colour. Under Rainbow the multiplier still applies, but the flag
                        // ends false unless the weakness is Rainbow.
                        if (healthScript.GetColorWeakness() != laserColor)
                        {
                            healthScript.enableMulti = false;
                        }


                        enemy.GetComponent<EnemyHealth>().DealDamage(tickDamage);
                    }

                    handledColors.Add(color);
                }
            }
        }

        // WAVE QUANTUM
        else if (activeWaveQuantum)
        {

            if (hitObjects.Count > 0) {
                
                GameObject[] enemies = EnemySpawner.instance.GetAllEnemies();

                foreach (GameObject enemy in enemies)
                {

                    // Every enemy shares the timing of the first entry in the list.
                    float tickDamage = (Time.time - hitObjects[0].Key) * damage;
                    EnemyHealth healthScript = enemy.GetComponent<EnemyHealth>();

                    healthScript.StopRegen();

                    if (healthScript.GetColorWeakness() == laserColor || laserColor == Common.LaserColor.Rainbow)
                    {
                        tickDamage *= colorWeaknessModifier;
                        healthScript.enableMulti = true;
                    }


                    if (healthScript.GetColorWeakness() != laserColor)
                    {
                        healthScript.enableMulti = false;
                    }


                    enemy.GetComponent<EnemyHealth>().DealDamage(tickDamage);
                }
            }

            
        }
     
        else
        {
            for (int i = 0; i < hitObjects.Count; i++)
            {
                KeyValuePair<float, GameObject> hit = hitObjects[i];
                float hitTime = hit.Key;
                GameObject hitObject = hit.Value;

                float tickDamage = (Time.time - hitTime) * damage;
                // Nulls were removed at the top, so each entry here refers to a live object.
                EnemyHealth healthScript = hitObject.GetComponent<EnemyHealth>();

                healthScript.StopRegen();

                if (healthScript.GetColorWeakness() == laserColor || laserColor == Common.LaserColor.Rainbow)
                {
                    tickDamage *= colorWeaknessModifier;
                    healthScript.enableMulti = true;
                }
        

                if (healthScript.GetColorWeakness() != laserColor)
                {
                    healthScript.enableMulti = false;
                }

                hitObject.GetComponent<EnemyHealth>().DealDamage(tickDamage);
            }
        }
    }

    void DeRegisterObject()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Damageable")
        {
            // An object that enters twice gets two entries, and an exit removes only the first
            // match.
            hitObjects.Add(new KeyValuePair<float, GameObject>(Time.time, collision.gameObject));
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Damageable")
        {
            for (int i = 0; i < hitObjects.Count; i++)
            {
                if (hitObjects[i].Value == collision.gameObject)
                {
                    hitObjects[i].Value.GetComponent<EnemyHealth>().StartRegen();
                    hitObjects.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
