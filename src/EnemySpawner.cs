/*
 * Runs waves of enemies and keeps lists of the living ones. Update polls the enemy list. When the
 * list is empty and no wave is running, it starts StartWave, which spawns that wave's enemies one
 * at a time, files each under its colour weakness and sets its speed from the wave number. The
 * spawn flag stops two waves from overlapping, and the getters return array copies of the lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Start sets this to the most recent spawner to start; a second spawner logs an error but
    /// still replaces the first.
    /// </summary>
    public static EnemySpawner instance;
    [SerializeField]
    private int enemiesToSpawn = 25;
    [SerializeField]
    private float spawnFrequency = 0.25f;
    [SerializeField]
    private GameObject[] enemyPrefabs;
    [SerializeField]
    private Transform[] spawnPoints;

    [SerializeField]
    private List<GameObject>[] enemiesByColor = new List<GameObject>[Common.colors.Length];
    private List<GameObject> enemies = new List<GameObject>();

    private int enemiesSpawned;
    private GameObject enemyParent;

    public List<int> enemiesPerWave = new List<int>();
    private int waveID = 0;

    private bool spawn = true;

    private void Start()
    {
        enemyParent = new GameObject("Enemies");
        if (instance != null)
        {
            Debug.LogError("EnemySpawner is a singleton and already instantiated, please fix!");
        }

        instance = this;

        for (int i = 0; i < enemiesByColor.Length; ++i)
        {
            enemiesByColor[i] = new List<GameObject>();
        }
    }

    private void Update()
    {
        // A destroyed enemy compares equal to null. Only the first one found is removed each
        // frame, so the list shrinks by at most one per frame.
        for (int i = 0; i < enemies.Count; ++i)
        {
            if (enemies[i] == null)
            {
                enemies.RemoveAt(i);
                break;
            }
        }

        if (enemies.Count == 0 && spawn)
        {
            // A coroutine runs up to its first yield straight away, so StartWave clears spawn
            // before this call returns and no second wave starts.
            StartCoroutine(StartWave());
        }
    }

    private IEnumerator StartWave()
    {
        for (int i = 0; i < enemiesByColor.Length; ++i)
        {
            enemiesByColor[i].Clear();
        }
        enemiesSpawned = 0;
        if (spawn)
        {
            spawn = false;

            // The delay between spawns grows by 0.1 seconds per wave; with the default of 0.25,
            // the first wave already spawns one enemy every 0.35 seconds.
            spawnFrequency += 0.1f;
            waveID  += 1;
            // waveID is raised before the lookup, so the first wave reads entry 1 and this method
            // never reads entry 0.
            enemiesToSpawn = enemiesPerWave[waveID];

                          

            while (enemiesSpawned < enemiesToSpawn)
            {
                GameObject enemyPrefab = enemyPrefabs[Random.Range(0, enemyPrefabs.Length)];
                Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
                GameObject newEnemy = Instantiate(enemyPrefab, spawnPoint.position, Quaternion.identity, enemyParent.transform);

                newEnemy.GetComponent<EnemyHealth>().Init();

                enemies.Add(newEnemy);

                MoveTowardsPlayer mtp = newEnemy.GetComponent<MoveTowardsPlayer>();

                enemiesByColor[(int) newEnemy.GetComponent<EnemyHealth>().GetColorWeakness()].Add(newEnemy);

               

                // Increase the speed per wave, visually making it more and more intense as time goes on!

                if (mtp.fast) {    newEnemy.GetComponent<MoveTowardsPlayer>().movementSpeed = 2 + waveID / 2f; }
                // For wave 3, a fast enemy gets 2 + 1.5 = 3.5 and a slow one gets 0.6 + 6/3 = 2.6,
                // because waveID * 2 is an integer before the division by 3.
                if (!mtp.fast)
                {
                      newEnemy.GetComponent<MoveTowardsPlayer>().movementSpeed = .6f + waveID * 2/3f;
                 }

                enemiesSpawned++;
                yield return new WaitForSeconds(spawnFrequency);
            }
            // The game ends as soon as the last listed wave has finished spawning, without waiting
            // for its enemies to die.
            if (waveID >= enemiesPerWave.Count - 1) { UIObjects.globalInstance.EndGame(); }
            spawn = true;
        }
        
    }

    public GameObject[] GetEnemiesByColor(Common.LaserColor color)
    {
        return enemiesByColor[(int)color].ToArray();
    }

    public GameObject[] GetAllEnemies()
    {
        return enemies.ToArray();
    }
}
