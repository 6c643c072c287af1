/*
 * The start: does the host's part that Unity does. It builds the scenes, loads the Menu scene,
 * then plays from typed commands, one a line, until the end of input or Quit:
 * wait SECONDS, axis NAME VALUE, press NAME, release NAME, click NAME, show.
 * An optional first argument seeds Random, so a run can be repeated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Scenes.Setup();
        SceneManager.LoadScene("Menu");
        Engine.Step();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            try
            {
                switch (word[0])
                {
                    case "wait": Engine.Wait(float.Parse(word[1], NumberStyles.Float)); break;
                    case "axis": Input.SetAxis(word[1], float.Parse(word[2], NumberStyles.Float)); break;
                    case "press": Input.Press(word[1]); break;
                    case "release": Input.Release(word[1]); break;
                    case "click": Scenes.Click(word[1]); break;
                    case "show": Show(); break;
                    default: Console.WriteLine("Unknown command: " + line); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine("Usage: wait SECONDS | axis NAME VALUE | press NAME | release NAME | click NAME | show");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>Prints the screen: each active object that shows something, then mixer and rumble.</summary>
    static void Show()
    {
        Console.WriteLine($"-- time {Time.time:0.00}");
        foreach (var go in Engine.LiveObjects().Where(o => o.activeInHierarchy))
        {
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>())
                switch (c)
                {
                    case Text t when t.enabled: parts.Add($"text \"{t.text}\""); break;
                    case Image i when i.enabled:
                        parts.Add($"image {i.sprite?.name}" + (i.fillAmount < 1 ? $" fill {i.fillAmount:0.00}" : "") + $" {i.color}"); break;
                    case SpriteRenderer s when s.enabled:
                        parts.Add($"sprite {(s.sharedMaterial != null ? s.sharedMaterial.color : s.color)}" + (s.flipX ? " flipX" : "") + (s.flipY ? " flipY" : "") + Values(s.sharedMaterial)); break;
                    case MeshRenderer m when m.enabled:
                        parts.Add($"mesh {go.GetComponent<MeshFilter>().mesh?.vertices.Length} vertices {m.sharedMaterial?.name} {m.sharedMaterial?.color}"); break;
                    case TextMesh t: parts.Add($"label \"{t.text}\""); break;
                    case ParticleSystem p when p.particles.Count > 0: parts.Add($"{p.particles.Count} particles"); break;
                    case TrailRenderer r when r.enabled: parts.Add("trail"); break;
                    case Camera cam when cam.enabled:
                        var effect = cam.screen.drawnWith;
                        parts.Add($"camera post effect {effect?.shader?.name}" + Values(effect)); break;
                    case AudioSource a:
                        if (a.isPlaying) parts.Add($"playing {a.clip.name} volume {a.volume:0.00}");
                        if (a.lastOneShot != null && Time.time - a.oneShotTime < a.lastOneShot.length) parts.Add($"one-shot {a.lastOneShot.name}");
                        break;
                    case Animator an when an.enabled && an.state != null: parts.Add($"animation {an.state}"); break;
                }
            if (parts.Count == 0) continue;
            float angle = go.transform.rotation.eulerAngles.z;
            Console.WriteLine($"{go.name} {go.transform.position}" + (Math.Round(angle, 2) % 360 != 0 ? $" rotation {angle:0.00}" : "") + $": {string.Join("; ", parts)}");
        }
        var mixer = UnityEngine.Object.FindObjectOfType<Audio>()?.masterMixer;
        if (mixer != null)
            Console.WriteLine("mixer " + string.Join(", ", mixer.snapshots.Select((s, i) => $"{s.name} {mixer.weights[i]:0.00}")));
        XInputDotNetPure.GamePad.vibration.TryGetValue(XInputDotNetPure.PlayerIndex.One, out var rumble);
        Console.WriteLine($"rumble {rumble.left:0.00} {rumble.right:0.00}");
    }

    /// <summary>A material's set values, as " name=value" each.</summary>
    static string Values(Material material) =>
        string.Concat(material?.values.Select(v => $" {v.Key}={(v.Value is UnityEngine.Object o ? o.name : v.Value):0.00}") ?? new string[0]);
}
