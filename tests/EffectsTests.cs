/*
 * Drives the sound and visual-effect scripts through the engine and checks the state they leave
 * behind. Three tests build a throwaway "Test" scene from code through PlayScene and Make, then
 * step or wait the engine and read component fields. The Retrofication test starts the real game
 * from the menu instead. Unloading the scene partway through shows which objects and lists outlive
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Effects;
using Xunit;

public class EffectsTests : Play
{
    /// <summary>
    /// Registers the builder as scene "Test", loads it and runs one engine step, so the objects the
    /// builder made exist when the caller resumes.
    /// </summary>
    static void PlayScene(Action build)
    {
        Engine.RegisterScene("Test", build);
        SceneManager.LoadScene("Test");
        Engine.Step();
    }

    /// <summary>
    /// Creates a bare GameObject at (x, 0, 0) and returns the new T on it; x spaces objects apart,
    /// as with the 2 and 8 used for the near and far bodies.
    /// </summary>
    static T Make<T>(string name, float x = 0) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0);
        return go.AddComponent<T>();
    }

    [Fact]
    public void AudioSourcesOutliveTheirSceneTheMixerMovesAndMusicRestartsWhenIdle()
    {
        // Assigned inside the builder lambda, which runs during PlayScene, so it is set before the
        // assertions below read it.
        Audio audio = null;
        PlayScene(() =>
        {
            audio = Make<Audio>("Audio");
            audio.audioSources = new List<AudioSource>();
            audio.masterMixer = new AudioMixer();
            audio.menuToGame = new[] { new AudioMixerSnapshot(), new AudioMixerSnapshot() };
            audio.zeroOne = new[] { 0f, 1f };
            audio.oneZero = new[] { 1f, 0f };
            var music = Make<AudioSource>("Music");
            music.playOnAwake = false;
            music.gameObject.AddComponent<BackgroundSounds>().soundtrack = new[] { new AudioClip("A", 1), new AudioClip("B", 1) };
            Make<AudioSource>("Fade").gameObject.AddComponent<VolumeFade>();
        });
        // MenuToGame is expected to leave the mixer weights at zeroOne, and GameToMenu at oneZero.
        audio.MenuToGame();
        Assert.Equal(new[] { 0f, 1f }, audio.masterMixer.weights);
        audio.GameToMenu();
        Assert.Equal(new[] { 1f, 0f }, audio.masterMixer.weights);
        SceneManager.UnloadScene("Test");
        Engine.Step();
        // Both sources built in the scene, Music and Fade, must still be listed and alive after
        // the unload.
        Assert.Equal(2, audio.audioSources.Count);
        Assert.All(audio.audioSources, source => Assert.False(source == null));
        var music = Find<BackgroundSounds>().GetComponent<AudioSource>();
        // Music has playOnAwake off, so its playing comes from BackgroundSounds; after 1.1 s its
        // 1-second clip has run out, so still playing means another soundtrack clip was started.
        Assert.True(music.isPlaying);
        Engine.Wait(1.1f);
        Assert.True(music.isPlaying);
        // The Fade source's volume after the 1.1 s wait is pinned to two decimal places.
        Assert.Equal(0.978f, audio.audioSources.Find(s => s.name == "Fade").volume, 2);
    }

    [Fact]
    public void RetroficationMovesTheCutoffWithIAndKAndDrawsTheCameraImageThroughIt()
    {
        StartGame();
        var retro = Find<Retrofication>();
        retro.cutoffWidth = 0.2f;
        Input.Press("I");
        Engine.Wait(0.5f);
        Assert.Equal(0.5f, retro.cutoff, 1);
        // The camera's screen image records the material it was last drawn with, so its shader
        // name and _Cutoff value show the frame went through Retrofication's shader at the current
        // cutoff.
        var image = Find<Camera>().screen.drawnWith;
        Assert.Equal("Hidden/Retrofication", image.shader.name);
        Assert.Equal(retro.cutoff, (float)image.values["_Cutoff"]);
        Engine.Wait(1);
        Assert.Equal(1.1f, retro.cutoff, 4);
        Input.Release("I");
        Input.Press("K");
        Engine.Wait(2);
        Assert.Equal(-0.1f, retro.cutoff, 4);
    }

    [Fact]
    public void SmallBehavioursKeepTimeRiseAndMove()
    {
        PlayScene(() =>
        {
            // DontDestroy should keep "Kept" through the unload below, while the other three
            // objects go with the scene.
            Make<DontDestroy>("Kept");
            // Scenes.Set writes the field by name, giving a 1-second lifetime; the waits of 0.9 s
            // and then 0.2 s fall on either side of it.
            Scenes.Set(Make<DestroyTimer>("Timer"), "destroyAfterSeconds", 1f);
            Make<PickupPrompt>("Prompt");
            // The 90-degree turn about z sends the mover along world y; 4.4 to 4.6 after 0.9 s
            // means about 5 units a second.
            Make<MoveForward>("Mover").transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        });
        Engine.Wait(0.9f);
        Assert.NotNull(Find<DestroyTimer>());
        Assert.InRange(Find<MoveForward>().transform.position.y, 4.4f, 4.6f);
        // The prompt starts at y = 0, so step is its rise over the first 0.9 s; requiring the next
        // 0.2 s to rise more than 0.2/0.9 of that means the rise must be speeding up.
        float y = Find<PickupPrompt>().transform.position.y, step = y;
        Engine.Wait(0.2f);
        Assert.Null(Find<DestroyTimer>());
        Assert.True(Find<PickupPrompt>().transform.position.y - y > step * 0.2f / 0.9f);
        SceneManager.UnloadScene("Test");
        Engine.Step();
        Assert.NotNull(Find<DontDestroy>());
        Assert.Null(Find<MoveForward>());
    }

    [Fact]
    public void StandardAssetEffectsPushFlickerStopAndPlay()
    {
        ParticleSystem fire = null;
        Rigidbody near = null, far = null;
        Light light = null;
        // A 2-second clip, the only entry in extinguishSounds, so SmokeParticles has exactly one
        // clip to put on its source.
        var clip = new AudioClip("Hiss", 2);
        PlayScene(() =>
        {
            var blast = Make<ParticleSystem>("Blast");
            // Three particles are emitted before the multiplier component runs; the empty particle
            // list asserted below shows they get cleared.
            blast.Emit(3);
            blast.gameObject.AddComponent<ParticleSystemMultiplier>().multiplier = 0.5f;
            blast.gameObject.AddComponent<ExplosionPhysicsForce>();
            near = Make<Rigidbody>("Near", 2);
            near.gameObject.AddComponent<Collider>();
            far = Make<Rigidbody>("Far", 8);
            far.gameObject.AddComponent<Collider>();
            fire = Make<ParticleSystem>("Fire");
            fire.gameObject.AddComponent<ExtinguishableParticleSystem>();
            light = Make<Light>("Light");
            light.gameObject.AddComponent<FireLight>();
            Make<AudioSource>("Smoke").gameObject.AddComponent<SmokeParticles>().extinguishSounds = new[] { clip };
        });
        var blastSystem = Find<ParticleSystemMultiplier>().GetComponent<ParticleSystem>();
        Assert.Empty(blastSystem.particles);
        // With a multiplier of 0.5, the size, speed and lifetime multipliers are expected to read
        // 0.5, 2.5 and 3.75.
        Assert.Equal(0.5f, blastSystem.main.startSizeMultiplier);
        Assert.Equal(2.5f, blastSystem.main.startSpeedMultiplier);
        Assert.Equal(3.75f, blastSystem.main.startLifetimeMultiplier);
        Assert.Equal(clip, Find<SmokeParticles>().GetComponent<AudioSource>().clip);
        Assert.True(Find<SmokeParticles>().GetComponent<AudioSource>().isPlaying);
        // Intensity is read before a step and compared after it, so any change within one frame
        // passes as flicker.
        float intensity = light.intensity;
        Engine.Step();
        // Near, 2 units from the blast, must be pushed away along +x and upward; far, at 8, must
        // not move at all.
        Assert.True(near.velocity.x > 0 && near.velocity.y > 0);
        Assert.Equal(Vector3.zero, far.velocity);
        Assert.NotEqual(intensity, light.intensity);
        // Extinguish must turn emission off at once, without a step in between.
        fire.GetComponent<ExtinguishableParticleSystem>().Extinguish();
        Assert.False(fire.emission.enabled);
        light.GetComponent<FireLight>().Extinguish();
        var place = light.transform.position;
        // The light only goes off after a step, and it must not have moved while going out.
        Engine.Step();
        Assert.False(light.enabled);
        Assert.Equal(place, light.transform.position);
    }
}
