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
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play()
    {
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

    /// <summary>Lets the first wave spawn, then keeps only its enemies, at these places.</summary>
    protected static EnemyHealth[] Enemies(params (float x, float y)[] places)
    {
        Engine.Wait(0.8f);
        var enemies = FindAll<EnemyHealth>();
        for (int i = 0; i < enemies.Length; i++)
            if (i < places.Length) enemies[i].transform.position = new Vector3(places[i].x, places[i].y);
            else Object.Destroy(enemies[i].gameObject);
        foreach (var move in FindAll<MoveTowardsPlayer>()) move.movementSpeed = 0;
        return enemies.Take(places.Length).ToArray();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    protected static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();
    protected static GameObject Named(string name) => Engine.LiveObjects().First(o => o.name == name);

    protected static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
                return (T)f.GetValue(target);
    }

    protected static float Health(EnemyHealth enemy) => Get<float>(enemy, "health");
}
