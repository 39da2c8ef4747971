/*
 * Drives the game through the scene that Program.BuildScene returns, using taps by object name and
 * simulated waits, and checks PlayerPrefs, GameEngine.CurrentLayer, scene objects and the console
 * lines printed for ads, sounds, shares, dialogs and the leaderboard. Each test instance sends
 * Console to a StringWriter, builds a fresh scene, and in Dispose sets Billing back to unpaid and
 * restores stdout. PlayerPrefs, Host.Objects, Billing and Application.internetReachability are
 * static, which is why the assembly turns off parallel test runs. Prefs are written before the
 * first Wait because start-up runs inside the frame loop and reads or clears them then.
 */
using System;
using System.IO;
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's jobs, through the scene that the start builds and its frame loop.
public class GameTests : IDisposable
{
    /// <summary>
    /// Holds every console line printed after the constructor runs; tests search it for prefixes
    /// such as "ads:", "sound:" and "share: ", and some clear it so that only later lines count.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly ButtonScript game;

    public GameTests()
    {
        // The redirect comes before the scene is built, so output captures everything the game
        // prints from the start.
        Console.SetOut(output);
        game = Program.BuildScene();
    }

    public void Dispose()
    {
        // Puts Billing back to unpaid, so a test that answered paid does not make the next test's
        // purchases succeed.
        Billing.AnswerPaid(false);
        // Restores real stdout with AutoFlush on, since the StringWriter set in the constructor is
        // no longer needed.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    static GameObject[] Tiles()
    {
        // A tile counts as live only while its name starts with "Tile_", it is active in the
        // hierarchy and it still has a BoxCollider. Matched tiles drop out of this set, so its
        // count is how the tests measure progress: four tiles become two after one matched pair.
        return Host.Objects.Where(o => o.name.StartsWith("Tile_") && o.activeInHierarchy && o.GetComponent<BoxCollider>() != null).ToArray();
    }

    static string Number(GameObject tile)
    {
        // The number shown on a tile is read from its first child's TextMesh; tiles with equal
        // text form a pair.
        return tile.transform.GetChild(0).GetComponent<TextMesh>().text;
    }

    static void Solve()
    {
        // Groups the live tiles by number and taps each group's tiles in turn. ToList takes a
        // snapshot before the taps change the scene. With tiles showing a, b, a, b, the taps go a,
        // a, b, b.
        foreach (var pair in Tiles().GroupBy(Number).ToList())
        {
            foreach (GameObject tile in pair) Program.Tap(tile.name);
        }
    }

    /// <summary>
    /// With the default helpLevels of 0, level 1 opens on Help_CheckStepScreen, and timed mode
    /// shows its help first. The Wait lets start-up read these prefs.
    /// </summary>
    void StartGame(int helpLevels = 0, int levelNumbers = 1, int coins = 0)
    {
        PlayerPrefs.SetInt("HelpLevels", helpLevels);
        PlayerPrefs.SetInt("LevelNumbers", levelNumbers);
        PlayerPrefs.SetInt("Coins", coins);
        Program.Wait(2);
    }

    /// <summary>
    /// Each Wait gives a screen change time to finish before the next tap.
    /// </summary>
    void OpenLevel(int level)
    {
        Program.Tap("MM_LevelsBtn");
        Program.Wait(1);
        Program.Tap("Level_" + level);
        Program.Wait(2);
    }

    [Fact]
    public void StartUpSetsDefaultsClearsModeAndShowsTheMainMenu()
    {
        // Mode is set to Timed before start-up, so the later empty-string check shows that
        // start-up clears it.
        PlayerPrefs.SetString("Mode", "Timed");
        Program.Wait(2);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNumbers"));
        Assert.True(PlayerPrefs.HasKey("Coins") && PlayerPrefs.HasKey("removead"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Mode"));
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
        Assert.True(game.MainScreen.activeSelf);
        Assert.False(game.LevelSelectionScreen.activeSelf);
        Assert.Same(game.MainMBoxesTrans[3], game.BGBoxesTrans[3].GetComponent<BoxesMoveScripts>().target);
        Assert.Equal(game.BgColors[0], game.AlphaImage.material.color);
        Assert.Contains("ads: banner", output.ToString());
        Assert.False(game.SoundControllerIn.BGSound.mute);
    }

    [Fact]
    public void LevelSelectionUnlocksUpToLevelNumbersAndIgnoresLockedTiles()
    {
        StartGame(levelNumbers: 2);
        Program.Tap("MM_LevelsBtn");
        Program.Wait(1);
        Assert.Equal("LevelSelectionScreen", GameEngine.CurrentLayer);
        Assert.Equal(1f, Host.Objects.First(o => o.name == "MM_LevelsBtn").transform.localScale.z);
        Assert.False(game.LevelLockIcons[1].activeSelf);
        Assert.True(game.LevelLockIcons[2].activeSelf && !game.levelTextes[2].activeSelf);
        // With LevelNumbers at 2, level 3 is locked, so tapping it builds no tiles.
        Program.Tap("Level_3");
        Program.Wait(1);
        Assert.Empty(Tiles());
        Program.Tap("LS_Home");
        Program.Wait(1);
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
    }

    [Fact]
    public void SolvingAHelpLevelPaysUnlocksBuildsTheNextAndCountsHelpUp()
    {
        StartGame();
        OpenLevel(1);
        Assert.Equal("Help_CheckStepScreen", GameEngine.CurrentLayer);
        Assert.Equal(4, Tiles().Length);
        GameObject[] tiles = Tiles();
        GameObject other = tiles.First(t => Number(t) != Number(tiles[0]));
        // Taps a tile and then one with a different number; both stay on the board, and the
        // following tap on the second tile's partner still removes a pair, leaving two.
        Program.Tap(tiles[0].name);
        Program.Tap(other.name);
        Assert.Equal(4, Tiles().Length);
        Program.Tap(tiles.First(t => t != other && Number(t) == Number(other)).name);
        Assert.Equal(2, Tiles().Length);

        Solve();
        Program.Wait(2);
        // Clearing help level 1 pays 10 coins, raises LevelNumbers from 1 to 2 and HelpLevels from
        // 0 to 1, and builds level 2 with four tiles on the help screen.
        Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelNumbers"));
        Assert.Equal(1, PlayerPrefs.GetInt("HelpLevels"));
        Assert.Equal(2, game.LevelsNo);
        Assert.Equal(4, Tiles().Length);
        Assert.Equal("Help_CheckStepScreen", GameEngine.CurrentLayer);
    }

    [Fact]
    public void SolvingTheLastLevelShowsTheCongratulationScreenAndATapGoesHome()
    {
        StartGame(helpLevels: 3, levelNumbers: 60);
        OpenLevel(60);
        // Level 60 builds 24 tiles; finishing it leads to the congratulation screen instead of a
        // next level.
        Assert.Equal(24, Tiles().Length);
        Solve();
        Program.Wait(2);
        Assert.Equal("LevelCongraScreen", GameEngine.CurrentLayer);
        Assert.Equal(0f, game.CongratulationScreen.transform.position.y);
        Assert.NotEmpty(game.CS_LevelsText.text);
        Program.Tap("CongratulationScreen");
        Program.Wait(2);
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
        Assert.False(game.GamePlayLevelsFlag);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Mode"));
    }

    [Fact]
    public void ReplayRebuildsTheLevelAndHomeLeavesIt()
    {
        StartGame(helpLevels: 3, levelNumbers: 6);
        OpenLevel(6);
        Program.Tap(Tiles()[0].name);
        // Replay after one tap rebuilds level 6 with all six tiles present.
        Program.Tap("Gp_Refresh");
        Program.Wait(1);
        Assert.Equal(6, Tiles().Length);
        Assert.Equal(6, game.LevelsNo);
        Program.Wait(1);
        Program.Tap("Gp_Home");
        Program.Wait(1);
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
        Assert.Empty(Tiles());
        Assert.False(game.GamePlayLevelsFlag);
    }

    [Fact]
    public void SkipOnTheFurthestLevelPaysOrOpensTheStore()
    {
        // Opening level 2 with LevelNumbers 2 makes it the furthest level, so skip asks first.
        // With 0 coins, Yes opens the store.
        StartGame(helpLevels: 3, levelNumbers: 2);
        OpenLevel(2);
        Program.Tap("Gp_SkipLevel");
        Program.Wait(1);
        Assert.Equal("SkipLevelPopUp", GameEngine.CurrentLayer);
        Assert.True(game.SL_Text02.gameObject.activeSelf);
        Program.Tap("SL_NoBtn");
        Assert.Equal("GamePlayScreen", GameEngine.CurrentLayer);
        Program.Tap("Gp_SkipLevel");
        Program.Wait(1);
        Program.Tap("SL_YesBtn");
        Program.Wait(1);
        Assert.Equal("StoreScreen", GameEngine.CurrentLayer);

        // With 250 coins set in the store, returning home completes the skip: 250 - 200 = 50 coins
        // left, and both the level and LevelNumbers move from 2 to 3.
        PlayerPrefs.SetInt("Coins", 250);
        Program.Tap("SS_HomeBtn");
        Program.Wait(2);
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(3, game.LevelsNo);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelNumbers"));
    }

    [Fact]
    public void SkipOnAnEarlierLevelIsFreeAndImmediate()
    {
        // Level 2 with LevelNumbers 5 is behind the furthest level, so skip moves straight to
        // level 3 and leaves the 7 coins and LevelNumbers unchanged.
        StartGame(helpLevels: 3, levelNumbers: 5, coins: 7);
        OpenLevel(2);
        Program.Tap("Gp_SkipLevel");
        Program.Wait(1);
        Assert.Equal(3, game.LevelsNo);
        Assert.Equal(7, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(5, PlayerPrefs.GetInt("LevelNumbers"));
        Assert.Equal(4, Tiles().Length);
    }

    [Fact]
    public void TimedModeWaitsForTheHelpLevels()
    {
        // With no help levels done, timed mode first shows Help_ForTimerObj and leaves Mode unset;
        // the help hides again after 1.5 more seconds.
        StartGame();
        Program.Tap("MM_TimedBtn");
        Program.Wait(1);
        Assert.True(GamePlayScripts.Instance.Help_ForTimerObj.activeSelf);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Mode"));
        Program.Wait(1.5f);
        Assert.False(GamePlayScripts.Instance.Help_ForTimerObj.activeSelf);
    }

    [Fact]
    public void TimedSolvesScoreTheSecondsLeftAndTimeUpEndsTheGame()
    {
        // With help done, timed mode starts. The timer starts at 200, as the reset after a solve
        // shows.
        StartGame(helpLevels: 3);
        Program.Tap("MM_TimedBtn");
        Program.Wait(3);
        Assert.Equal("Timed", PlayerPrefs.GetString("Mode"));
        Assert.Equal("GamePlayScreen", GameEngine.CurrentLayer);
        Program.Wait(5);
        Solve();
        int left = game.TimerValue;
        Assert.True(left < 200);
        Program.Wait(1.5f);
        // The score equals the seconds left at the solve, with one second of slack because the
        // timer may tick during the wait.
        Assert.InRange(game.score, left - 1, left);
        Assert.NotEmpty(Tiles());
        Assert.Equal(200, game.TimerValue);

        // 215 seconds is longer than the 200-second timer, so time runs out and the game-over
        // screen shows the score, coins and best, and posts the score to the leaderboard.
        Program.Wait(215);
        Assert.Equal("GameOverScreen", GameEngine.CurrentLayer);
        Assert.Equal("Score " + game.score, game.TU_ScoreText.text);
        Assert.Equal(PlayerPrefs.GetInt("Coins").ToString(), game.TU_PointsText.text);
        Assert.Equal(game.score, PlayerPrefs.GetInt("Best"));
        Assert.Contains("leaderboard: " + game.score + " to " + ButtonScript.GameCenterID, output.ToString());

        Program.Tap("TU_Home");
        Program.Wait(2);
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
        // After going home from timed mode, level 1 builds four tiles again, so the timed state is
        // not carried into normal play.
        OpenLevel(1);
        Assert.Equal(4, Tiles().Length);
    }

    [Fact]
    public void TheTimedDrawCanTakeTheLastEntryOfThePool()
    {
        // Start-up clears Mode, so Timed is set only after the wait.
        Program.Wait(2);
        PlayerPrefs.SetString("Mode", "Timed");
        // Seeds 0 to 9 each draw from the pool {7, 9}. Select is lazy, so the draws run when
        // Assert.Contains enumerates it. Seeing 9 shows that the draw's range includes the pool's
        // last index.
        var drawn = Enumerable.Range(0, 10).Select(seed =>
        {
            UnityEngine.Random.InitState(seed);
            GamePlayScripts.Instance.TimeModeLevelNoIn.Clear();
            GamePlayScripts.Instance.TimeModeLevelNoIn.AddRange(new[] { 7, 9 });
            game.ResetValuFunc("TimedMode");
            return game.TimedNo;
        });
        Assert.Contains(9, drawn);
    }

    [Fact]
    public void StorePacksCreditOnlyWhenPaid()
    {
        StartGame();
        Program.Tap("MM_StoreBtn");
        Program.Wait(1);
        // Unpaid, the pack credits nothing and the store stays open with readytopurchase still
        // true.
        Program.Tap("SS_0.99Btn");
        Program.Wait(1);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
        Assert.True(StoreScript.readytopurchase);
        Assert.Equal("StoreScreen", GameEngine.CurrentLayer);

        Billing.AnswerPaid(true);
        Program.Tap("SS_1.99Btn");
        Program.Wait(1);
        // Once paid, the 1.99 pack credits 500 coins and the store shows them.
        Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("500", game.SS_PointsText.text);
        Program.Tap("SS_HomeBtn");
        Program.Wait(2);
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
    }

    [Fact]
    public void BoughtRemoveAdsStopsTheAdsAndARestoreBringsItBack()
    {
        StartGame();
        Program.Tap("MM_SettingBtn");
        Program.Wait(1);
        Billing.AnswerPaid(true);
        Program.Tap("OP_NoAdsBtn");
        Program.Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("removead"));
        // Clears output so that only ad lines printed after the purchase are checked.
        output.GetStringBuilder().Clear();
        Program.Tap("OP_HomeBtn");
        Program.Wait(2);
        Assert.DoesNotContain("ads:", output.ToString());

        // Clears the flag and makes Billing unpaid, so restore alone must set removead back to 1.
        PlayerPrefs.SetInt("removead", 0);
        Billing.AnswerPaid(false);
        Program.Tap("MM_SettingBtn");
        Program.Wait(1);
        Program.Tap("OP_RestoreBtn");
        Program.Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("removead"));
        Assert.Equal("SettingScreen", GameEngine.CurrentLayer);
    }

    [Fact]
    public void SettingsSwitchesSaveAndApplySoundAndMusic()
    {
        StartGame();
        Program.Tap("MM_SettingBtn");
        Program.Wait(1);
        // A tap on each switch stores 1 in its pref, meaning off: effects mute and the background
        // music stops.
        Program.Tap("OP_SFXBtn");
        Program.Tap("OP_MusicsBtn");
        Program.Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
        Assert.True(SoundController.IsMute);
        Assert.Equal("SFXOff", game.OP_SfxIcon.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.True(game.SoundControllerIn.BGSound.mute);

        // Calling the check directly with "Yes" keeps effects muted, unlike a tap, which toggles.
        game.OP_SFXCheckFunc("Yes");
        Assert.True(SoundController.IsMute);
        output.GetStringBuilder().Clear();
        // While effects are muted, tapping the music switch prints no sound line; turning effects
        // back on plays the click.
        Program.Tap("OP_MusicsBtn");
        Assert.DoesNotContain("sound:", output.ToString());
        Program.Tap("OP_SFXBtn");
        Assert.False(SoundController.IsMute);
        Assert.Contains("sound: ButtonClick", output.ToString());
        Program.Tap("OP_HomeBtn");
        Program.Wait(1);
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
    }

    [Fact]
    public void ShareUsesEachTextOnceAndGameCenterShowsTheLeaderboard()
    {
        StartGame();
        for (int i = 0; i < 3; i++)
        {
            Program.Tap("MM_ShareBtn");
            Program.Wait(0.5f);
        }
        // Three shares produce three different texts.
        string[] shared = output.ToString().Split('\n').Where(l => l.StartsWith("share: ")).ToArray();
        Assert.Equal(3, shared.Distinct().Count());
        Program.Tap("MM_GameCenterBtn");
        Assert.Contains("leaderboard shown", output.ToString());
    }

    [Fact]
    public void NoAdIsAskedForWithoutAConnection()
    {
        // Reachability is static, so finally restores it and later tests are not left offline.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            StartGame();
            Program.Tap("MM_LevelsBtn");
            Program.Wait(1);
            Assert.DoesNotContain("ads:", output.ToString());
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void WatchVideoNeedsAConnectionThenPlaysAndTellsTheGame()
    {
        StartGame();
        // While offline, the button shows the connect dialog and plays no video; once online, the
        // video plays and the main menu stays.
        Application.internetReachability = NetworkReachability.NotReachable;
        Program.Tap("WatchVideoButton");
        Program.Wait(1);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Contains("dialog: Please connect to Internet", output.ToString());
        Assert.DoesNotContain("rewarded video", output.ToString());
        Program.Tap("WatchVideoButton");
        Program.Wait(1);
        Assert.Contains("rewarded video", output.ToString());
        Assert.Equal("MainMenuScreen", GameEngine.CurrentLayer);
    }

    [Fact]
    public void SettingButtonSlidesThePanelOpenAndShut()
    {
        StartGame();
        output.GetStringBuilder().Clear();
        Program.Tap("settingButton");
        Program.Wait(1);
        // Splitting on the text and subtracting one counts its occurrences: one tap plays the
        // click twice.
        Assert.Equal(2, output.ToString().Split("sound: ButtonClick").Length - 1);
        Assert.True(game.settingButtonRestore.activeSelf);
        // Open, the panel background is 420 wide; a second tap shuts it back to 100.
        Assert.Equal(420f, game.settingButtonBg.GetComponent<exSpriteBorder>().width);
        Program.Tap("settingButton");
        Program.Wait(1);
        Assert.False(game.settingButtonSound.activeSelf);
        Assert.Equal(100f, game.settingButtonBg.GetComponent<exSpriteBorder>().width);
    }

    [Fact]
    public void BoxesDriftToTheirTargetsAndTheCameraFollows()
    {
        StartGame();
        // Background boxes move closer to their main-menu targets over three seconds, and the
        // camera follower sits below y = 0.
        Transform box = game.BGBoxesTrans[0];
        float before = Vector3.Distance(box.position, game.MainMBoxesTrans[0].position);
        Program.Wait(3);
        Assert.True(Vector3.Distance(box.position, game.MainMBoxesTrans[0].position) < before);
        Transform follower = Host.Objects.First(o => o.GetComponent<FollowTarget>() != null).transform;
        Assert.True(follower.position.y < 0);
        // On the game-over layer the follower stops moving, so its y stays where it was.
        GameEngine.CurrentLayer = "GameOverScreen";
        Vector3 kept = follower.position;
        Program.Wait(1);
        Assert.Equal(kept.y, follower.position.y);
    }
}
