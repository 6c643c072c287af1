/*
 * Base for every test class: gives each test a fresh run of the example, plus helpers to reach the
 * menu or game, freeze the first wave, find objects and read private fields by reflection. xUnit
 * builds a new instance per test, so the constructor and Dispose bracket each test, and console
 * output is captured into log between them. Parallel runs are switched off for the assembly
 * because the tests share static state such as the engine, Console.Out and GamePad.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scenes afresh, with a seeded Random and its own save folder.</summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// A new temporary folder for each test instance, used as the save location and deleted with
    /// its contents in Dispose.
    /// </summary>
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter log = new StringWriter();
    /// <summary>
    /// The console writer in place before capture; Dispose puts it back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        // Seed 7 makes Random-driven spawns and weaknesses the same on every run.
        Random.InitState(7);
        Scenes.Setup(dataPath);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dataPath, true);
    }

    protected static UIObjects UI => UIObjects.globalInstance;
    protected static float[] MixerWeights => Find<Audio>().masterMixer.weights;

    protected static void Launch()
    {
        SceneManager.LoadScene("Menu");
        Engine.Step();
    }

    protected static void StartGame()
    {
        Launch();
        Scenes.Click("Start");
        Engine.Wait(0.05f);
    }

    /// <summary>Lets the first wave spawn and stand still: the first ones at these places, the rest far off.</summary>
    protected static EnemyHealth[] Enemies(params (float x, float y)[] places)
    {
        Engine.Wait(0.8f);
        var enemies = FindAll<EnemyHealth>();
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].GetComponent<MoveTowardsPlayer>().enabled = false;
            // Movement is switched off so the enemies stay where they are placed; enemies beyond
            // the given places go to (100, 100), far from the player and the beam.
            enemies[i].transform.position = i < places.Length ? new Vector3(places[i].x, places[i].y) : new Vector3(100, 100);
        }
        Engine.Wait(0.05f);
        // Returns at most places.Length enemies, and fewer if the wave is smaller.
        return enemies.Take(places.Length).ToArray();
    }

    /// <summary>Drops a pickup of this kind onto the player.</summary>
    protected static GameObject Drop<T>() where T : BasePowerup
    {
        // Reads the spawner's private powerupPrefabs array and takes the first prefab that has a
        // T; First throws if no prefab does.
        var prefab = Get<GameObject[]>(PowerupSpawner.instance, "powerupPrefabs").First(p => p.GetComponent<T>());
        return Object.Instantiate(prefab, Find<PlayerMovement>().transform.position, Quaternion.identity);
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    protected static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();
    protected static GameObject Named(string name) => Engine.LiveObjects().First(o => o.name == name);

    protected static T Get<T>(object target, string field)
    {
        // GetField on a derived type does not return private fields declared on its base types, so
        // the loop climbs BaseType until one matches; an unknown name runs past object, leaving t
        // null and throwing.
        for (Type t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
                return (T)f.GetValue(target);
    }

    protected static float Health(EnemyHealth enemy) => Get<float>(enemy, "health");
}
