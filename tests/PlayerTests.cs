/*
 * Exercises the player: stick movement and aiming, dash charges, the beam and its colours, damage
 * ticks, the camera, contact damage with rumble, and invulnerable flashing. Most tests start the
 * game, park the first wave with Enemies so the scene holds still, and feed axes and buttons
 * through Input. Results are read from components, from private fields through Get, and from the
 * motor values the GamePad stub keeps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void TheLeftStickMovesAndTheRightStickTurnsTheSprites()
    {
        StartGame();
        var player = Find<PlayerMovement>();
        Input.SetAxis("Horizontal", 1);
        Engine.Wait(1);
        // A full left stick for one second moves the player about 5 units.
        Assert.InRange(player.transform.position.x, 4.8f, 5.2f);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("RightHorizontal", -1);
        Engine.Wait(0.05f);
        // Aiming left flips the body and head on x and the hand on y.
        Assert.True(player.body.flipX && player.head.flipX && player.hand.flipY);
    }

    [Fact]
    public void DashUsesAChargeAndPassesEnemiesUnhurt()
    {
        StartGame();
        var enemy = Enemies((4, 0))[0];
        var player = Find<PlayerMovement>();
        // All dash icons start hidden and are all lit after ten seconds, so charges refill over
        // time.
        Assert.False(player.dashIMG.Any(icon => icon.activeSelf));
        Engine.Wait(10);
        Assert.True(player.dashIMG.All(icon => icon.activeSelf));
        Input.SetAxis("Horizontal", 1);
        Input.Press("Dash");
        // Half a second into the dash the player is on the Dashing layer, 7 to 8 units out, with
        // one charge spent; the path runs through the enemy at x = 4.
        Engine.Wait(0.5f);
        Assert.Equal(LayerMask.NameToLayer("Dashing"), player.gameObject.layer);
        Assert.InRange(player.transform.position.x, 7f, 8f);
        Assert.True(player.dashIMG[0].activeSelf && !player.dashIMG[1].activeSelf);
        Assert.True(player.GetComponentInChildren<TrailRenderer>().enabled);
        Assert.Equal("Dash", player.GetComponent<AudioSource>().lastOneShot.name);
        Engine.Wait(2);
        // Back on the Player layer with a full bar, and the enemy it passed is still alive, so
        // neither side was hurt.
        Assert.Equal(LayerMask.NameToLayer("Player"), player.gameObject.layer);
        Assert.Equal(1, Find<PlayerHealth>().hpBarFiller.fillAmount);
        Assert.False(enemy == null);
    }

    [Fact]
    public void TheRightStickFiresTheBeamTurnedToItUntilTheDeadZone()
    {
        StartGame();
        Enemies();
        // Full right aim fires along +x: the laser mesh has over a hundred vertices, its collider
        // is 15 to 20 units long, and the hand's z rotation stays 0.
        Input.SetAxis("RightHorizontal", 1);
        Engine.Wait(0.1f);
        var laser = Named("Laser");
        var audio = Find<PlayerWeapon>().GetComponent<AudioSource>();
        Assert.True(laser.GetComponent<MeshRenderer>().enabled);
        Assert.True(laser.GetComponent<MeshFilter>().mesh.vertices.Length > 100);
        Assert.InRange(laser.GetComponent<BoxCollider2D>().size.x, 15, 20);
        Assert.Equal(1, laser.transform.right.x, 3);
        Assert.Equal(0, Named("Hand").transform.rotation.eulerAngles.z, 3);
        Engine.Wait(1.5f);
        // After 1.5 s the weapon's source plays the "Sine" clip; 0.2 on the stick is inside the
        // dead zone, so one step later the beam and sound are off.
        Assert.True(audio.isPlaying && audio.clip.name == "Sine");
        Input.SetAxis("RightHorizontal", 0.2f);
        Engine.Step();
        Assert.False(laser.GetComponent<MeshRenderer>().enabled || audio.isPlaying);
    }

    [Fact]
    public void ColourButtonsSetTheWaveTintAndArrowsAndTheHudFollows()
    {
        StartGame();
        var beam = Find<Beam>();
        // Each row holds a button, the expected wave type, the tint, the index of the HUD arrow
        // animator and the state that arrow must reach.
        var colours = new[] { ("RedLaser", WaveType.Sawtooth, Common.LaserColor.Red, 1, "rightEnabled"),
            ("GreenLaser", WaveType.Triangle, Common.LaserColor.Green, 2, "botEnabled"),
            ("BlueLaser", WaveType.Square, Common.LaserColor.Blue, 3, "leftEnabled"),
            ("YellowLaser", WaveType.Sine, Common.LaserColor.Yellow, 0, "topEnabled") };
        // Each button is held for a single step, so one frame of input must be enough to switch.
        foreach (var (button, wave, colour, arrow, state) in colours)
        {
            Input.Press(button);
            Engine.Step();
            Input.Release(button);
            Assert.Equal(wave, beam.waveType);
            Assert.Equal(Common.colors[(int)colour], beam.GetComponent<MeshRenderer>().material.color);
            Assert.Equal(state, UI.anims[arrow].state);
            Assert.Equal(wave.ToString(), UI.WaveImage.sprite.name);
        }
    }

    [Fact]
    public void TheBeamHurtsAnEnemyInItWhichRegainsHealthWhenItLeaves()
    {
        StartGame();
        var enemy = Enemies((6, 0))[0];
        float start = Health(enemy);
        Input.SetAxis("RightHorizontal", 1);
        Engine.Wait(0.3f);
        // Health drops while the enemy is in the beam, with the hit sound and a white _Highlight
        // on its material.
        Assert.True(Health(enemy) < start);
        Assert.Equal("EnemyHit", enemy.GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal(Color.white, enemy.GetComponent<SpriteRenderer>().material.values["_Highlight"]);
        Input.SetAxis("RightHorizontal", 0);
        Engine.Step();
        float inBeam = Health(enemy);
        // Moved out of the beam to (6, 8), the enemy has regained exactly 2 health 0.1 s later.
        enemy.transform.position = new Vector3(6, 8);
        Engine.Wait(0.1f);
        Assert.Equal(inBeam + 2, Health(enemy));
    }

    [Fact]
    public void TickDamageGrowsWithTimeInTheBeamTimesWeaknessAndDoubleForRainbow()
    {
        StartGame();
        var enemy = Enemies((0, 6))[0];
        Engine.Wait(0.05f);
        // The weapon's hitbox is called directly with 5 damage and 1.25, without any aiming.
        var hitbox = Find<PlayerWeapon>().GetHitBox();
        var weakness = enemy.GetColorWeakness();
        // Raising health to 1000 keeps the enemy alive through the repeated hits.
        Scenes.Set(enemy, "health", 1000f);
        // Growth hits once, waits 0.4 s, hits again and returns how much more the second hit
        // removed than the first.
        float Growth(Common.LaserColor colour)
        {
            float before = Health(enemy);
            hitbox.DealDamage(5, colour, 1.25f);
            float first = before - Health(enemy);
            Engine.Wait(0.4f);
            before = Health(enemy);
            hitbox.DealDamage(5, colour, 1.25f);
            return before - Health(enemy) - first;
        }
        // Adding 1 modulo 4 picks another of the four plain colours, wrapping 3 to 0; its growth
        // is 2, the weakness gives 2.5 and Rainbow 5, and only the weakness hit leaves enableMulti
        // set.
        Assert.Equal(2, Growth((Common.LaserColor)(((int)weakness + 1) % 4)), 2);
        Assert.False(enemy.enableMulti);
        Assert.Equal(2.5f, Growth(weakness), 2);
        Assert.True(enemy.enableMulti);
        Assert.Equal(5, Growth(Common.LaserColor.Rainbow), 2);
        Assert.False(enemy.enableMulti);
    }

    [Fact]
    public void TheCameraFollowsShakesOnHitsAndPansWithTheRightStick()
    {
        StartGame();
        Enemies();
        var rig = Find<PlayerCamera>();
        // With the player moved to x = 10, the rig reaches about x = 5 in a second with y at 0,
        // until a hit shakes it off 0.
        Find<PlayerMovement>().transform.position = new Vector3(10, 0);
        Engine.Wait(1);
        Assert.InRange(rig.transform.position.x, 4.8f, 5.2f);
        Assert.Equal(0, rig.transform.position.y);
        Find<PlayerHealth>().DealDamage(1);
        Engine.Wait(0.1f);
        Assert.NotEqual(0, rig.transform.position.y);
        // Pushing the right stick up moves the inner Camera object about 2.5 units up in local
        // space, while the rig keeps z = -10.
        Input.SetAxis("RightVertical", 1);
        Engine.Wait(1);
        Assert.InRange(Named("Camera").transform.localPosition.y, 2.4f, 2.6f);
        Assert.Equal(-10, rig.transform.position.z);
    }

    [Fact]
    public void ContactHurtsFlashesAndRumblesAndDeathEndsTheGameThreeSecondsLater()
    {
        StartGame();
        // An enemy at x = 0.5 touches the player at once: the bar drops to 0.8, the player flashes
        // and the enemy is destroyed.
        var enemy = Enemies((0.5f, 0))[0];
        Engine.Wait(0.05f);
        var health = Find<PlayerHealth>();
        Assert.Equal(0.8f, health.hpBarFiller.fillAmount, 3);
        Assert.True(health.IsFlashing() && enemy == null);
        // Exactly one system holds 64 particles, the contact burst, and its x spread must be 0.5
        // to 1.25.
        var burst = FindAll<ParticleSystem>().Single(p => p.particles.Count == 64).particles;
        Assert.InRange(burst.Max(p => p.position.x) - burst.Min(p => p.position.x), 0.5f, 1.25f);
        // The GamePad stub keeps the last motor values, so a positive left motor shows rumble was
        // set.
        Assert.True(GamePad.vibration[PlayerIndex.One].left > 0);
        Engine.Wait(0.4f);
        Assert.False(health.IsFlashing());
        // 41 damage exceeds the 40 left after contact, so the player object is destroyed; the old
        // reference still reads its bar, now empty, and a second 64-particle burst appears.
        health.DealDamage(41);
        Engine.Step();
        Assert.True(health == null);
        Assert.Equal(0, health.hpBarFiller.fillAmount);
        Assert.Equal(2, FindAll<ParticleSystem>().Count(p => p.particles.Count == 64));
        // The game-over menu must wait three seconds: at 2.9 s the HUD is still on, and by 3.1 s
        // buttons[2] is active and the score hidden.
        Engine.Wait(2.9f);
        Assert.True(UI.scoreText.enabled);
        Engine.Wait(0.2f);
        Assert.True(UI.buttons[2].activeSelf && !UI.scoreText.enabled);
        Assert.Equal(new[] { 1f, 0f }, MixerWeights);
    }

    [Fact]
    public void WhileFlashingThePlayerCannotFireOrDash()
    {
        StartGame();
        Enemies();
        // Waits 5.1 s first; a hit then blocks firing and dashing on the next step, so dash icon 0
        // stays lit.
        Engine.Wait(5.1f);
        var player = Find<PlayerMovement>();
        Find<PlayerHealth>().DealDamage(1);
        Input.SetAxis("RightHorizontal", 1);
        Input.SetAxis("Horizontal", 1);
        Input.Press("Dash");
        Engine.Step();
        Assert.False(Find<PlayerWeapon>().IsFiring());
        Assert.True(player.dashIMG[0].activeSelf);
        Engine.Wait(0.5f);
        // Half a second later the flash is over and the still-held stick fires again.
        Assert.True(Find<PlayerWeapon>().IsFiring());
    }
}
