/*
 * Singleton that randomly spawns one of its powerup prefabs at a given position, grouping the
 * spawned objects under a single parent.
 */
using UnityEngine;

public class PowerupSpawner : MonoBehaviour
{
    public static PowerupSpawner instance;
    [SerializeField] GameObject[] powerupPrefabs = null;
    GameObject powerupParent;
    /// <summary>
    /// Compared against a 0 to 1 random value, so 0.1 gives a 10% chance per MaybeSpawnPowerup
    /// call.
    /// </summary>
    [SerializeField] float powerupSpawnChancePercent = 0.1f;

    void Start()
    {
        powerupParent = new GameObject("Powerups");
        if (instance != null)
        {
            Debug.LogError("PowerupSpawner is a singleton and already instantiated, please fix!");
        }
        // A second instance logs an error but still replaces the first.
        instance = this;
    }

    public void MaybeSpawnPowerup(Vector2 position)
    {
        float random = Random.Range(0f, 1f);

        if (random < powerupSpawnChancePercent)
        {
            SpawnPowerup(position);
        }
    }

    public void SpawnPowerup(Vector2 position)
    {
        // The int overload of Random.Range excludes the upper bound, so every index it returns is
        // valid.
        GameObject prefab = powerupPrefabs[Random.Range(0, powerupPrefabs.Length)];
        Instantiate(
                prefab,
                position,
                Quaternion.identity,
                powerupParent.transform
            );
    }
}
