/*
 * Exercises the powerup system through xUnit and the Play base class. Each test starts a game,
 * places enemies at given positions, drops a powerup, advances time with Engine, and then asserts
 * on the objects it finds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerupTests : Play
{
    [Fact]
    public void AKillDropsAPowerupAtItsChance()
    {
        StartGame();
        var enemies = Enemies((5, 5), (-5, 5));
        // A chance of 0 must leave the first kill without a drop. A chance of 1 must then give
        // exactly one powerup, at the second victim's position (-5, 5).
        Scenes.Set(PowerupSpawner.instance, "powerupSpawnChancePercent", 0f);
        enemies[0].DealDamage(100);
        Engine.Step();
        Assert.Empty(FindAll<BasePowerup>());
        Scenes.Set(PowerupSpawner.instance, "powerupSpawnChancePercent", 1f);
        enemies[1].DealDamage(100);
        Engine.Step();
        Assert.Equal(new Vector3(-5, 5), Assert.Single(FindAll<BasePowerup>()).transform.position);
    }

    [Fact]
    public void APickupSoundsShowsItsNameAndGoesAndOnlyOneRunsAtATime()
    {
        StartGame();
        Enemies();
        var pickup = Drop<WaveQuantumDisruptor>();
        Engine.Wait(0.05f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the pickup
        // was consumed.
        Assert.True(pickup == null);
        Assert.Contains(FindAll<AudioSource>(), a => a.clip?.name == "Pickup" && a.isPlaying);
        Assert.Equal("Wave Disruptor", Find<PickupPrompt>().GetComponent<TextMesh>().text);
        Assert.True(Find<PlayerHealth>().GetPowerupActive());
        var second = Drop<ModifySpeed>();
        Engine.Wait(0.05f);
        // The second pickup must still exist while the first powerup is active, because only one
        // runs at a time.
        Assert.False(second == null);
        // After five more seconds the first powerup must have ended.
        Engine.Wait(5);
        Assert.False(Find<PlayerHealth>().GetPowerupActive());
    }

    [Fact]
    public void AmplitudeModifierRaisesTheAmplitudeUpToItsMaximum()
    {
        StartGame();
        Enemies();
        Drop<ModifyAmplitude>();
        Engine.Wait(0.05f);
        Assert.Equal(1.5f, Find<Beam>().amplitude);
        // A second drop leaving the amplitude at 1.5 shows that 1.5 is the cap.
        Drop<ModifyAmplitude>();
        Engine.Wait(0.05f);
        Assert.Equal(1.5f, Find<Beam>().amplitude);
    }

    [Fact]
    public void SpeedModifierRaisesTheBeamSpeedAndRescalesTheCooldown()
    {
        StartGame();
        Enemies();
        Drop<ModifySpeed>();
        Engine.Wait(0.05f);
        Assert.Equal(5.1f, Find<Beam>().speed, 4);
        // The cooldown is scaled by old speed over new speed: 0.1 * 5 / 5.1 ≈ 0.098, compared to
        // four decimals.
        Assert.Equal(0.1f * 5 / 5.1f, Find<PlayerWeapon>().GetDamageCooldown(), 4);
    }

    [Fact]
    public void RainbeamTurnsTheBeamRainbowWithFlyingSpritesForFiveSeconds()
    {
        StartGame();
        Enemies();
        var renderer = Find<Beam>().GetComponent<MeshRenderer>();
        Drop<RainbowLaser>();
        Input.SetAxis("RightHorizontal", 1);
        Engine.Wait(1);
        Assert.Equal(WaveType.Rainbow, Find<Beam>().waveType);
        Assert.Equal(Common.LaserColor.Rainbow, Find<PlayerWeapon>().GetColor());
        Assert.Equal("Rainbow", renderer.material.name);
        Assert.Equal("Rainbow", Find<PlayerWeapon>().GetComponent<AudioSource>().clip.name);
        var nyans = FindAll<MoveForward>();
        Assert.InRange(nyans.Length, 3, 5);
        Assert.True(nyans[0].transform.position.x > nyans[1].transform.position.x);
        // Together with the earlier one-second wait, this makes 5.1 s, just past the five-second
        // effect.
        Engine.Wait(4.1f);
        Assert.Equal(WaveType.Sine, Find<Beam>().waveType);
        Assert.Equal("Beam", renderer.material.name);
        Assert.Equal(Common.colors[0], renderer.material.color);
    }

    [Fact]
    public void SpectrumDisruptorHurtsEveryEnemyOfTheColourInTheBeam()
    {
        StartGame();
        var enemies = Enemies((6, 0), (-6, 0), (0, -6));
        Drop<SpectrumQuantumDisruptor>();
        Input.SetAxis("RightHorizontal", 1);
        var health = enemies.Select(Health).ToArray();
        Engine.Wait(0.3f);
        // The first enemy's weakness is the reference colour. Each enemy must lose health exactly
        // when its weakness matches it.
        var colour = enemies[0].GetColorWeakness();
        for (int i = 0; i < enemies.Length; i++)
            Assert.Equal(enemies[i].GetColorWeakness() == colour, Health(enemies[i]) < health[i]);
        // These two checks make sure both the matching case and the non-matching case actually
        // occur.
        Assert.Contains(enemies.Skip(1), e => e.GetColorWeakness() == colour);
        Assert.Contains(enemies, e => e.GetColorWeakness() != colour);
    }

    [Fact]
    public void WaveDisruptorHurtsEveryEnemyOnlyWhileOneIsInTheBeam()
    {
        StartGame();
        var enemies = Enemies((6, 0), (-6, 0), (0, -6));
        Drop<WaveQuantumDisruptor>();
        // Aiming diagonally misses all three enemies, so no health changes. Aiming right then hits
        // the one at (6, 0), and every enemy must be hurt.
        Input.SetAxis("RightHorizontal", 0.9f);
        Input.SetAxis("RightVertical", 0.9f);
        var health = enemies.Select(Health).ToArray();
        Engine.Wait(0.3f);
        Assert.Equal(health, enemies.Select(Health));
        Input.SetAxis("RightVertical", 0);
        Engine.Wait(0.3f);
        Assert.All(enemies, e => Assert.True(Health(e) < health[System.Array.IndexOf(enemies, e)]));
    }
}
