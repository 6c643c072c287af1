/*
 * Walks the menu flow end to end: launch, start, game over, the high-score table, credits,
 * restart, quit and reloading saved scores. Tests press the game's own buttons through
 * Scenes.Click or the GreenLaser input and read the shared UIObjects instance. Play gives each
 * test its own save folder, so a test starts with no save file unless it writes one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Names of the active menu buttons in list order, so assertions check both which buttons show
    /// and their order.
    /// </summary>
    static string[] ActiveButtons => UI.buttons.Where(b => b.activeSelf).Select(b => b.name).ToArray();
    /// <summary>
    /// Texts of the result rows with empty rows dropped, leaving only filled table entries.
    /// </summary>
    static string[] Table => UI.resultTexts.Select(t => t.text).Where(t => t != "").ToArray();

    static void EndAfterFirstWave()
    {
        // Swaps the spawner's wave list for { 0, 3 } and waits 1.5 s; the tests count on the game
        // being over and the results shown after that wait.
        EnemySpawner.instance.enemiesPerWave = new System.Collections.Generic.List<int> { 0, 3 };
        Engine.Wait(1.5f);
    }

    [Fact]
    public void LaunchShowsTheTitleMenuWithTheHudHidden()
    {
        Launch();
        Assert.Equal(new[] { "Start", "Quit" }, ActiveButtons);
        Assert.Equal("0", UI.scoreText.text);
        Assert.False(UI.scoreText.enabled || UI.BoostImage.enabled || UI.WaveImage.enabled);
        Assert.Equal(new[] { 1f, 0f }, MixerWeights);
        // The fresh save folder has no file, so loading logs "No save data found" to the captured
        // console.
        Assert.Contains("No save data found", log.ToString());
    }

    [Fact]
    public void ClickingStartLoadsTheGameAndShowsTheHud()
    {
        StartGame();
        Assert.NotNull(Find<PlayerMovement>());
        Assert.True(UI.scoreText.enabled && UI.BoostImage.enabled);
        Assert.False(UI.menuGO.activeSelf);
        Assert.Equal(new[] { 0f, 1f }, MixerWeights);
        Assert.True(UI.title.enabled);
        // The title shows at the start of play and is gone seven seconds later.
        Engine.Wait(7);
        Assert.False(UI.title.enabled);
    }

    [Fact]
    public void GreenLaserStartsAGameOnlyFromTheTitleMenu()
    {
        Launch();
        // The first press starts a game from the title; pressing again mid-game, and again on the
        // game-over menu, must not create a second player.
        Input.Press("GreenLaser");
        Engine.Wait(0.1f);
        Assert.Single(FindAll<PlayerMovement>());
        Input.Release("GreenLaser");
        Engine.Step();
        Input.Press("GreenLaser");
        Engine.Wait(0.1f);
        Assert.Single(FindAll<PlayerMovement>());
        Input.Release("GreenLaser");
        EndAfterFirstWave();
        Input.Press("GreenLaser");
        Engine.Wait(0.1f);
        Assert.Single(FindAll<PlayerMovement>());
    }

    [Fact]
    public void TheLastWaveEndsTheGameWithTheScoreInTheTable()
    {
        StartGame();
        // The registered 100 ranks above the run's 40, and the run's own row shows with a blank
        // name.
        UI.RegisterScore(100, "ann");
        UI.score = 40;
        EndAfterFirstWave();
        Assert.False(UI.scoreText.enabled);
        Assert.Equal(new[] { "Restart", "Quit", "Credits" }, ActiveButtons);
        Assert.True(UI.resultsGO.activeSelf);
        Assert.Equal(new[] { "100 - ann", "40 -  " }, Table);
        Assert.Equal(new[] { 1f, 0f }, MixerWeights);
    }

    [Fact]
    public void TheTableKeepsTheEightHighestAndOneEntryAScore()
    {
        StartGame();
        // Ten registered scores plus the run's 1 leave the eight highest: 5 and 1 drop out, and
        // "last" replaces p60, so only one entry stays for each score.
        foreach (var score in new[] { 5, 90, 10, 80, 20, 70, 30, 60, 40 }) UI.RegisterScore(score, "p" + score);
        UI.RegisterScore(60, "last");
        UI.score = 1;
        EndAfterFirstWave();
        Assert.Equal(new[] { "90 - p90", "80 - p80", "70 - p70", "60 - last", "40 - p40", "30 - p30", "20 - p20", "10 - p10" }, Table);
    }

    [Fact]
    public void CreditsTogglesTheResults()
    {
        StartGame();
        EndAfterFirstWave();
        // The credits button toggles the results panel, and its label names the view the next
        // click will show.
        Scenes.Click("Credits");
        Assert.False(UI.resultsGO.activeSelf);
        Assert.Equal("RESULTS", UI.creditsButtonText.text);
        Scenes.Click("Credits");
        Assert.True(UI.resultsGO.activeSelf);
        Assert.Equal("CREDITS", UI.creditsButtonText.text);
    }

    [Fact]
    public void RestartSavesClearsTheEnemiesAndReloadsTheGame()
    {
        StartGame();
        UI.AddScore(30);
        EndAfterFirstWave();
        var oldPlayer = Find<PlayerMovement>();
        // Deleting the save first means a file found afterwards was written by Restart itself.
        File.Delete(dataPath + "/PlayerData.dat");
        Scenes.Click("Restart");
        // After one step the enemies are cleared and the save exists; by 0.1 s the old player is
        // gone and a fresh game is running with a zero score and the HUD visible.
        Engine.Step();
        Assert.Empty(FindAll<EnemyHealth>());
        Assert.True(File.Exists(dataPath + "/PlayerData.dat"));
        Engine.Wait(0.1f);
        Assert.True(oldPlayer == null);
        Assert.NotNull(Find<PlayerMovement>());
        Assert.Equal("0", UI.scoreText.text);
        Assert.True(UI.scoreText.enabled);
        Assert.False(UI.menuGO.activeSelf || UI.resultsGO.activeInHierarchy);
    }

    [Fact]
    public void QuitSavesAndEndsTheProgram()
    {
        StartGame();
        EndAfterFirstWave();
        // Same deletion step: Quit must write the save and set the engine's quit flag.
        File.Delete(dataPath + "/PlayerData.dat");
        Scenes.Click("Quit");
        Assert.True(Engine.quitRequested);
        Assert.True(File.Exists(dataPath + "/PlayerData.dat"));
    }

    [Fact]
    public void TheNextLaunchShowsTheSavedScores()
    {
        StartGame();
        UI.AddScore(70);
        EndAfterFirstWave();
        Scenes.Click("Quit");
        // Setting up again on the same folder acts as a new program run that keeps the save;
        // clearing the log limits the next check to this launch.
        Scenes.Setup(dataPath);
        log.GetStringBuilder().Clear();
        StartGame();
        Assert.DoesNotContain("No save data found", log.ToString());
        EndAfterFirstWave();
        // The first run's 70 is loaded from the save, and the second run adds its own 0.
        Assert.Equal(new[] { "70 -  ", "0 -  " }, Table);
    }
}
