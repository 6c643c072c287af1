/*
 * Checks enemy waves, chasing and dashing, and how kills and contact change the score and
 * multiplier, all in the real game started from the menu. The seeded Random from Play makes
 * spawns, positions and colour weaknesses repeat between runs. When a test needs a single target,
 * Enemies() freezes the wave in chosen places.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
    [Fact]
    public void WavesSpawnOneAtATimeTintedAndTheNextComesWhenAllAreGone()
    {
        StartGame();
        // Right after Start only one enemy exists, about 12 units from the origin; 0.8 s later the
        // wave has three.
        var first = Assert.Single(FindAll<EnemyHealth>());
        Assert.InRange(first.transform.position.magnitude, 11.5f, 12.1f);
        Engine.Wait(0.8f);
        var wave = FindAll<EnemyHealth>();
        Assert.Equal(3, wave.Length);
        // Each enemy's material is tinted with the entry of Common.colors at its weakness index.
        foreach (var enemy in wave)
            Assert.Equal(Common.colors[(int)enemy.GetColorWeakness()], enemy.GetComponent<SpriteRenderer>().material.color);
        // The slow mover's expected speed is 0.6 + 2/3, about 1.267, checked to three decimals.
        Assert.Equal(0.6f + 2 / 3f, FindAll<MoveTowardsPlayer>().First(m => !m.fast).movementSpeed, 3);
        // With two of the wave still alive, no enemy is added a second later; once all are gone,
        // one appears within 0.1 s and five are present two seconds after that.
        Object.Destroy(wave[0].gameObject);
        Engine.Wait(1);
        Assert.Equal(2, FindAll<EnemyHealth>().Length);
        foreach (var enemy in wave) Object.Destroy(enemy.gameObject);
        Engine.Wait(0.1f);
        Assert.Single(FindAll<EnemyHealth>());
        Engine.Wait(2);
        Assert.Equal(5, FindAll<EnemyHealth>().Length);
        Assert.False(UI.menuGO.activeSelf);
    }

    [Fact]
    public void EnemiesChaseDashAtThePlayerAndContactCostsTheMultiplier()
    {
        StartGame();
        Engine.Wait(0.8f);
        // Every enemy except the fast one is disabled and parked at (100, 100), so only the fast
        // one can reach the player.
        var fast = FindAll<MoveTowardsPlayer>().First(m => m.fast);
        foreach (var other in FindAll<MoveTowardsPlayer>().Where(m => m != fast))
        {
            other.enabled = false;
            other.transform.position = new Vector3(100, 100);
        }
        fast.transform.position = new Vector3(20, 0);
        Engine.Wait(1);
        // Starting from x = 20 it covers about 2.5 units in a second, staying on y = 0 as it heads
        // for the player at the origin.
        Assert.InRange(fast.transform.position.x, 17.4f, 17.6f);
        Assert.Equal(0, fast.transform.position.y, 3);
        // Raising the multiplier first lets the contact below show its loss; the loop then steps
        // until the enemy's speed reaches 15, the dash.
        UI.IncreaseMultiplier();
        while (fast.GetVelocity().magnitude < 15) Engine.Step();
        Assert.True(fast.GetComponentInChildren<TrailRenderer>().enabled);
        Assert.Equal("EnemyDash", fast.GetComponent<AudioSource>().lastOneShot.name);
        Engine.Wait(1);
        // Contact destroys the enemy, leaves the player at 40 health, resets the multiplier to 1
        // and scores nothing.
        Assert.True(fast == null);
        Assert.Equal(40, Get<float>(Find<PlayerHealth>(), "health"));
        Assert.Equal(1, UI.multi);
        Assert.Equal(0, UI.score);
    }

    [Fact]
    public void AKillScoresTimesTheMultiplierAndAColourMatchRaisesIt()
    {
        StartGame();
        var enemy = Enemies((6, 0))[0];
        UI.IncreaseMultiplier();
        // Picks the laser button whose colour matches the enemy's weakness, indexing the array by
        // the weakness value.
        var button = new[] { "YellowLaser", "GreenLaser", "BlueLaser", "RedLaser" }[(int)enemy.GetColorWeakness()];
        Input.Press(button);
        Input.SetAxis("RightHorizontal", 1);
        // Fires to the right for at most 180 frames and stops as soon as the enemy is gone.
        for (int frame = 0; frame < 180 && enemy != null; frame++) Engine.Step();
        Assert.True(enemy == null);
        // The destroyed enemy still reads baseValue. One raise takes the multiplier from 1 to 2
        // and the colour match takes it to 3, so a score of 3 × baseValue means the kill counts at
        // the raised level.
        Assert.Equal(3 * enemy.baseValue, UI.score);
        Assert.Equal(3, UI.multi);
        Assert.Equal("x3", UI.BoostImage.sprite.name);
        Assert.Contains(FindAll<AudioSource>(), a => a.clip?.name == "EnemyKilled" && a.isPlaying);
        Assert.Contains(Engine.LiveObjects(), o => o.name == "Blink(Clone)");
    }

    [Fact]
    public void TheMultiplierStopsAtFiveAndDrainsALevelEveryTenSeconds()
    {
        StartGame();
        Enemies();
        // Six raises from 1 would pass 5, so the multiplier must stop there; halfway through its
        // ten-second drain the boost bar is near half full, and after 10.1 s one level is lost.
        for (int i = 0; i < 6; i++) UI.IncreaseMultiplier();
        Assert.Equal(5, UI.multi);
        Engine.Wait(5);
        Assert.InRange(UI.BoostImage.fillAmount, 0.45f, 0.55f);
        Engine.Wait(5.1f);
        Assert.Equal(4, UI.multi);
        Assert.Equal("x4", UI.BoostImage.sprite.name);
    }

    [Fact]
    public void TheRunCycleMaskFollowsTheAnimationFrame()
    {
        StartGame();
        var enemy = Enemies((6, 6))[0];
        var lastSpawned = FindAll<MaskSubmit>().Last().GetComponent<Animator>();
        Assert.InRange(lastSpawned.GetCurrentAnimatorStateInfo(0).normalizedTime, 0, Time.time - 0.3f);
        // Jumps the run animation to normalized time 1.4; after one step, the material's _Mask
        // texture must be frame 2 of the run sheet for this enemy's kind.
        enemy.GetComponent<Animator>().Play("run", 0, 1.4f);
        Engine.Step();
        var kind = enemy.GetComponent<MoveTowardsPlayer>().fast ? "fast" : "slow";
        var mask = (Texture2D)enemy.GetComponent<SpriteRenderer>().material.values["_Mask"];
        Assert.Equal($"animation_{kind}_run_2", mask.name);
    }
}
