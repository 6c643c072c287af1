/*
 * Tracks an enemy's health and handles hits and death. Init rolls a random colour weakness, tints
 * the sprite with it and starts regen. DealDamage flashes the sprite, plays a hit or kill sound
 * and, below zero health, calls OnDied. OnDied adds score and multiplier, bursts pixels, spawns
 * the blink prefab, may spawn a powerup and destroys the enemy. NoScore is the alternative end
 * that resets the multiplier instead of scoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHealth : MonoBehaviour {
    Common.LaserColor colorWeakness;
    WaveType waveWeakness;
    [SerializeField] float health = 20.0f;
    public bool enableMulti = true;
    public GameObject blinkprefab;

    Animator anim;
    float startHP;
    float currentPerc;
    public int baseValue;
    Coroutine damageTakenCoroutine;
    bool initialized;

    public Common.LaserColor GetColorWeakness() {
        return colorWeakness;
    }

    public WaveType GetWaveTypeWeakness() {
        return waveWeakness;
    }

    public void StartRegen() {
        StartCoroutine(HPRegen());
    }

    /// <summary>
    /// Each start adds 2 health once, with no cap at startHP; the quarter-second wait comes after
    /// the gain and then the coroutine ends.
    /// </summary>
    private IEnumerator HPRegen() {
        health += 2f;
        yield return new WaitForSeconds(0.25f); 
    }

    public void StopRegen() {
        StopAllCoroutines();
    }

    public void DealDamage(float damage) {
        // Holds the health fraction from before this hit: 15 of 20 gives 0.75.
        currentPerc = health / startHP;
        // Restarting the flash on every hit keeps only one flash running, so rapid hits extend the
        // white highlight instead of racing to reset it.
        if (damageTakenCoroutine != null) {
            StopCoroutine(damageTakenCoroutine);
        }
        damageTakenCoroutine = StartCoroutine(OnDamageTaken());
        health -= damage;
        // The test is strictly below zero: with 20 health, a 20-damage hit leaves exactly 0 and
        // plays only the hit sound.
        if (health < 0) {
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("SFX/EnemyKilled"), transform.position);
            FindObjectOfType<PlayerCamera>().Shake(0.2f, 0.15f);
            OnDied(damage);

        } else {
                  GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("SFX/EnemyHit"));
        }
    }

    private IEnumerator OnDamageTaken() {
        var renderer = GetComponent<SpriteRenderer>();
        // renderer.material gives this enemy its own material instance, so only this enemy
        // flashes.
        renderer.material.SetColor("_Highlight", Color.white);
        yield return new WaitForSeconds(0.1f);
        renderer.material.SetColor("_Highlight", Color.black);
    }

    /// <summary>
    /// StopAllCoroutines runs first so neither regen nor a pending flash outlives the enemy. Score
    /// and multiplier change only when a UIObjects global instance exists.
    /// </summary>
    public void OnDied(float damage) {       
        StopAllCoroutines();
        if (UIObjects.globalInstance != null) {
            if (enableMulti) {
                UIObjects.globalInstance.IncreaseMultiplier();
            }
            UIObjects.globalInstance.AddScore(baseValue);
        }
        var ex = GetComponent<ExplodePixels>();
        // Burst strength follows the killing hit: 50 damage gives 0.5.
        ex.Emit(damage / 100);
        Instantiate(blinkprefab, transform.position + new Vector3(0.65f, -1.4f), Quaternion.identity);
        // PowerupSpawner.instance is used without a null check, so it must exist whenever an enemy
        // dies this way.
        PowerupSpawner.instance.MaybeSpawnPowerup(transform.position);
        Destroy(gameObject);

    }

    /// <summary>
    /// Ends the enemy without score or a powerup roll. It zeroes multi before calling
    /// IncreaseMultiplier, so the multiplier restarts from zero.
    /// </summary>
    public void NoScore() {
        StopAllCoroutines();
        Instantiate(blinkprefab, transform.position + new Vector3(0.65f, -1.4f), Quaternion.identity);
        if (UIObjects.globalInstance != null) {
            UIObjects.globalInstance.multi = 0;
            UIObjects.globalInstance.IncreaseMultiplier();
        }
        var ex = GetComponent<ExplodePixels>();
        ex.Emit(0);
        Destroy(gameObject);
    }

    void Start () {
        Init();
    }

    public void Init() {
        // The guard lets other code call Init before Start without re-rolling the weakness or
        // starting a second regen.
        if (initialized) {
            return;
        }
        anim = GetComponent<Animator>();
        startHP = this.health;
        // Range with ints excludes the max, so only values 0 to 3, Yellow through Red, are rolled
        // and never Rainbow.
        colorWeakness = (Common.LaserColor)Random.Range(0, (int)Common.LaserColor.Rainbow);
        StartCoroutine(HPRegen());
        var renderer = GetComponent<SpriteRenderer>();
        // The visible tint comes from Common.colors at the weakness index, so it always matches
        // the rolled weakness.
        renderer.material.color = Common.colors[(int)colorWeakness];
        initialized = true;
    }
}
