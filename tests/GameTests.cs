/*
 * Drives whole game runs through the FrameLoop simulation and checks them by game state, by
 * Scene.Status() text and by counting lines that the stubbed SDKs print to the captured console.
 * Each test calls Start first: it resets the frame loop, stores the starting level in PlayerPrefs,
 * redirects Console output into this instance's writer and loads the scene. Time then passes
 * through scene.Wait or WaitFor, and input arrives through Drag and Click. Tests that change
 * static VoodooSauce fields restore them in finally blocks, because static values outlive a single
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test counts only its own printed
    /// lines.
    /// </summary>
    private readonly StringWriter _output = new StringWriter();

    /// <summary>
    /// A new run at the given level: the scene loaded and its first frame run.
    /// </summary>
    private Scene Start(int level)
    {
        FrameLoop.Reset();
        // The level is stored and output redirected before Scene.Load, so the loaded scene reads
        // that level and its startup prints, such as RegisterPurchaseDelegate and Authenticate,
        // are counted.
        PlayerPrefs.SetInt("level", level);
        Console.SetOut(_output);
        Scene scene = Scene.Load();
        FrameLoop.Frame();
        return scene;
    }

    private int Count(string printed)
    {
        // Escape makes brackets and dots match literally. The count covers non-overlapping matches
        // in everything printed since Start.
        return Regex.Matches(_output.ToString(), Regex.Escape(printed)).Count;
    }

    private static void WaitFor(Func<bool> condition)
    {
        // Gives up after 3600 frames without failing, so a condition that never holds leaves the
        // asserts that follow to report the failure instead of hanging.
        for (int frame = 0; frame < 3600 && !condition(); frame++)
        {
            FrameLoop.Frame();
        }
    }

    private static List<GameObject> WallsOf(Maze maze)
    {
        // Only objects parented directly to the maze's transform count as its walls.
        return FrameLoop.objects.FindAll(o => o.transform.parent == maze.transform);
    }

    /// <summary>
    /// The walls' directions in whole degrees from 0 to 179.
    /// </summary>
    private static SortedSet<int> DirectionsOf(Maze maze)
    {
        SortedSet<int> directions = new SortedSet<int>();
        foreach (GameObject wall in WallsOf(maze))
        {
            // Folds any angle into 0..179 because a wall and its reverse share a direction. For
            // example, -60 % 180 stays -60 in C#, and adding 180 gives 120. The final % 180 maps
            // an angle such as 179.6, which rounds to 180, back to 0.
            directions.Add((int)Math.Round((wall.transform.rotation.eulerAngles.z % 180 + 180) % 180) % 180);
        }
        return directions;
    }

    [Fact]
    public void StartBuildsTheLevelsThreeStages()
    {
        Scene scene = Start(1);

        Assert.Equal(GameState.home, scene.gameSystem.GetGameState());
        Assert.Contains(" shown=StartMenu,Settings,Privacy,Leaderboard mazes=0/0,0/90,0/90", scene.Status());
        // One maze per stage, stacked 36 units apart going down.
        Assert.Equal(new[] { 0f, -36f, -72f }, Array.ConvertAll(scene.mazes, maze => maze.transform.position.y));
        Assert.Equal(5, GameObject.FindGameObjectWithTag("MainCamera").transform.position.y);
        Assert.Equal(GameMgr.mapColors[0, 1], scene.gameMgr.background.GetComponent<MeshRenderer>().material.color);
        Assert.All(scene.mazes, maze => Assert.NotEmpty(WallsOf(maze)));
        Assert.All(WallsOf(scene.mazes[2]), wall => Assert.Equal(GameMgr.mapColors[0, 0], wall.GetComponent<MeshRenderer>().material.color));
        Assert.Equal(10, scene.gameMgr.ballsPool.used.Count);
        foreach (IPoolable ball in scene.gameMgr.ballsPool.used)
        {
            Assert.Equal(GameMgr.mapColors[0, 2], ball.GetComponent<MeshRenderer>().material.color);
            Vector3 position = ball.transform.position;
            // Squared distance is compared with 2.01², so no square root is needed.
            Assert.InRange(position.x * position.x + position.y * position.y, 0, 2.01 * 2.01);
        }
        Assert.Equal(1, Count("[VoodooSauce] RegisterPurchaseDelegate"));
        Assert.Equal(1, Count("[Social] Authenticate"));
    }

    [Fact]
    public void ADragStartsTheGameOnceAndTurnsTheMaze()
    {
        Scene scene = Start(1);

        scene.Drag(60);
        Assert.Equal(GameState.game, scene.gameSystem.GetGameState());
        Assert.Contains(" shown=GameMenu,Settings,Privacy,Leaderboard mazes=-60/0,0/90,0/90", scene.Status());
        // The second drag also changes the angle, but OnGameStarted is still logged only once.
        scene.Drag(-30);
        Assert.Contains(" mazes=-30/0,0/90,0/90", scene.Status());
        Assert.Equal(1, Count("[VoodooSauce] OnGameStarted"));
    }

    [Fact]
    public void EachShapeBecomesWallsForEveryCohort()
    {
        Scene scene = Start(1);
        try
        {
            // Both cohort variants must yield walls for every shape.
            foreach (string cohort in new[] { "Square level 7, harder", "Square level 7, easier" })
            {
                VoodooSauce.playerCohort = cohort;
                // The shape follows (level - 1 + index) % 4: circle, square, triangle, hexagon.
                scene.mazes[0].Init(1, 0);
                // A level-1 circle gives more than four wall directions, with every wall between
                // radius 4.9 and 17.01 of the origin.
                Assert.True(DirectionsOf(scene.mazes[0]).Count > 4);
                Assert.All(WallsOf(scene.mazes[0]), wall => Assert.InRange(Math.Sqrt(Math.Pow(wall.transform.position.x, 2) + Math.Pow(wall.transform.position.y, 2)), 4.9, 17.01));
                // At level 2, indexes 0, 1 and 2 give (2-1+i)%4 = 1, 2, 3, which are square,
                // triangle and hexagon, so their exact direction sets are checked.
                scene.mazes[0].Init(2, 0);
                Assert.Equal(new[] { 0, 90 }, DirectionsOf(scene.mazes[0]));
                scene.mazes[1].Init(2, 1);
                Assert.Equal(new[] { 0, 60, 120 }, DirectionsOf(scene.mazes[1]));
                scene.mazes[2].Init(2, 2);
                Assert.Equal(new[] { 0, 67, 113 }, DirectionsOf(scene.mazes[2]));
            }

            // A target longer than any path found lowers minDist step by step instead of being
            // tried forever.
            VoodooSauce.playerCohort = "Square level 7, harder";
            // The generators run on a task, so one that never ends fails the 10-second Wait
            // instead of stalling the whole test run.
            Task<List<BuildCommand>[]> shapes = Task.Run(() => new[] { new MazeGraph().GenerateTriangle(7, true, 30, true), new MazeGraph().GenerateHexa(7, true, 30, true) });
            Assert.True(shapes.Wait(10000));
            Assert.All(shapes.Result, commands => Assert.NotEmpty(commands));
        }
        finally
        {
            // Restores the default cohort for later tests.
            VoodooSauce.playerCohort = "";
        }
    }

    [Fact]
    public void ClearingAStageGivesTheBonusAndMovesToTheNext()
    {
        Scene scene = Start(1);
        // Four seconds is enough to clear the first stage at level 1.
        scene.Wait(4);

        Assert.Equal(1, Count("[UI] Perfect: 完美 +100"));
        Assert.Equal(1, Count("[VoodooSauce] TrackCustomEvent Sublevel passed"));
        Assert.Equal(1, scene.gameMgr.levelMgr.GetProgress());
        Assert.Equal(100, scene.gameMgr.levelMgr.GetScore());
        Assert.Contains(" mazes=0/-90,0/0,0/90", scene.Status());
        // The camera keeps its 5-unit height above the maze it follows: 5 + (-36).
        Assert.Equal(5 - 36, GameObject.FindGameObjectWithTag("MainCamera").transform.position.y);
        Assert.Equal(10, scene.gameMgr.ballsPool.used.Count);
        // The balls now sit around the second maze at y = -36.
        Assert.All(scene.gameMgr.ballsPool.used, ball => Assert.InRange(ball.transform.position.y, -56, -33.9));
    }

    [Fact]
    public void ALateBallMissesTheBonusAndTheBestScoreOnlyRises()
    {
        Scene scene = Start(1);
        // Eleven seconds finishes level 1 with 300 points, so Continue starts level 2 with best
        // 300 and score 0.
        scene.Wait(11);
        scene.Click("Continue");
        LevelMgr levelMgr = scene.gameMgr.levelMgr;
        Assert.Equal(new[] { 2, 0, 0, 300 }, new[] { levelMgr.GetLevel(), levelMgr.GetProgress(), levelMgr.GetScore(), levelMgr.GetBestScore() });

        // Thrown up, this ball leaves the stage after the perfect window has closed.
        scene.gameMgr.ballsPool.used[0].GetComponent<Rigidbody>().velocity = new Vector3(0, 25, 0);
        // At 7.5 s one stage has passed but the score is still 0, because the late ball missed the
        // bonus.
        scene.Wait(7.5f);
        Assert.Equal(new[] { 1, 0, 300 }, new[] { levelMgr.GetProgress(), levelMgr.GetScore(), levelMgr.GetBestScore() });
        scene.Wait(2.5f);
        // By 10 s the next stage adds 200, which is still below the best of 300, so best stays
        // put.
        Assert.Equal(new[] { 2, 200, 300 }, new[] { levelMgr.GetProgress(), levelMgr.GetScore(), levelMgr.GetBestScore() });
        scene.Wait(3);
        // By 13 s the score reaches 400, and best follows it once the score exceeds 300.
        Assert.Equal(new[] { 3, 400, 400 }, new[] { levelMgr.GetProgress(), levelMgr.GetScore(), levelMgr.GetBestScore() });
    }

    [Fact]
    public void TheBandSetsPaletteBallsAndBonus()
    {
        // Level 6 uses row 1 of mapColors for background and balls, gets 30 balls and earns 720
        // per perfect stage.
        Scene scene = Start(6);

        Assert.Equal(GameMgr.mapColors[1, 1], scene.gameMgr.background.GetComponent<MeshRenderer>().material.color);
        Assert.Equal(30, scene.gameMgr.ballsPool.used.Count);
        Assert.All(scene.gameMgr.ballsPool.used, ball => Assert.Equal(GameMgr.mapColors[1, 2], ball.GetComponent<MeshRenderer>().material.color));
        scene.Wait(3);
        Assert.Equal(1, Count("[UI] Perfect: 完美 +720"));
        Assert.Equal(720, scene.gameMgr.levelMgr.GetScore());
    }

    [Fact]
    public void FinishingALevelShowsTheFinishMenu()
    {
        Scene scene = Start(1);
        // Waits until the level number advances. The finish menu only appears 1.6 s later.
        WaitFor(() => scene.gameMgr.levelMgr.GetLevel() == 2);

        Assert.Equal(1, Count("[Android] com.unity3d.player.UnityPlayer.currentActivity showInters"));
        Assert.Equal(1, Count("[Social] ReportScore 300 lb_top_score"));
        Assert.Equal(1, Count("[VoodooSauce] OnGameFinished 300"));
        // Confetti is at 200 when the level ends and reaches 0 about 2.1 s later.
        Assert.Contains(" confetti=200 ", scene.Status());
        scene.Wait(1.6f);
        Assert.Equal(GameState.finish, scene.gameSystem.GetGameState());
        Assert.Contains(" shown=FinishMenu,Settings,Privacy,Leaderboard,Continue ", scene.Status());
        scene.Wait(0.5f);
        Assert.Contains(" confetti=0 ", scene.Status());
    }

    [Fact]
    public void EveryFourthFinishAsksForAVideoAd()
    {
        Scene scene = Start(1);
        for (int finished = 1; finished <= 4; finished++)
        {
            scene.Wait(11);
            // Only the fourth finish queries hasVideoAds, while showInters is logged on every
            // finish.
            Assert.Equal(finished == 4 ? 1 : 0, Count("[Android] com.unity3d.player.UnityPlayer.currentActivity hasVideoAds"));
            Assert.Equal(finished, Count("[Android] com.unity3d.player.UnityPlayer.currentActivity showInters"));
            scene.Click("Continue");
        }
    }

    [Fact]
    public void ANewBandShowsTheNoticeBeforeContinue()
    {
        Scene scene = Start(5);
        // Finishing level 5 leads into level 6, where the ball count rises from 10 to 30. That is
        // the +20 notice.
        WaitFor(() => scene.gameSystem.GetGameState() == GameState.finish);

        // The notice appears after 0.55 s, and Continue joins it only 1.3 s later.
        scene.Wait(0.55f);
        Assert.Equal(1, Count("[UI] Notice: +20 颗球"));
        Assert.Equal(200, scene.gameMgr.additionalBallsOutput.fontSize);
        Assert.Contains(" shown=FinishMenu,Settings,Privacy,Leaderboard,Notice ", scene.Status());
        scene.Wait(1.3f);
        Assert.Contains(" shown=FinishMenu,Settings,Privacy,Leaderboard,Continue,Notice ", scene.Status());
    }

    [Fact]
    public void ContinueStartsTheNextLevel()
    {
        Scene scene = Start(1);
        scene.Wait(11);

        // Click returns null on success and an error text when the button is hidden, as the last
        // Click here shows.
        Assert.Null(scene.Click("Continue"));
        Assert.Equal(1, Count("[VoodooSauce] ShowInterstitial"));
        Assert.Equal(GameState.home, scene.gameSystem.GetGameState());
        Assert.Contains(" level=2 stage=0 score=0 best=300 balls=10 confetti=0 shown=StartMenu,Settings,Privacy,Leaderboard mazes=0/0,0/90,0/90", scene.Status());
        // Level 2's first maze is square, with walls at 0 and 90 degrees.
        Assert.Equal(new[] { 0, 90 }, DirectionsOf(scene.mazes[0]));
        Assert.All(scene.gameMgr.ballsPool.used, ball => Assert.InRange(ball.transform.position.y, -2.01, 2.01));
        Assert.Equal("Continue is not shown", scene.Click("Continue"));
    }

    [Fact]
    public void ThePoolReusesFreedParts()
    {
        Scene scene = Start(1);
        Pool pool = scene.gameMgr.ballsPool;
        Ball ball = (Ball)pool.used[0];

        // The removal takes effect by the next frame. The freed ball is then the next part GetPart
        // returns, active again, and Init empties used and deactivates it.
        ball.ForceRemove();
        FrameLoop.Frame();
        Assert.DoesNotContain(ball, pool.used);
        Assert.Same(ball, pool.GetPart());
        Assert.True(ball.gameObject.activeSelf);
        pool.Init();
        Assert.Empty(pool.used);
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void PrivacyButtonOpensThePrivacySettingsWhereTheyApply()
    {
        Scene scene = Start(1);

        Assert.Null(scene.Click("Privacy"));
        Assert.Equal(1, Count("[VoodooSauce] ShowGDPRSettings"));
    }

    [Fact]
    public void PrivacyButtonHidesWherePrivacySettingsDoNotApply()
    {
        // Set before Start so the scene already sees it while it is built and its menu buttons are
        // chosen.
        VoodooSauce.isGDPRApplicable = false;
        try
        {
            Scene scene = Start(1);

            Assert.Equal("Privacy is not shown", scene.Click("Privacy"));
            Assert.Contains(" shown=StartMenu,Settings,Leaderboard ", scene.Status());
        }
        finally
        {
            VoodooSauce.isGDPRApplicable = true;
        }
    }

    [Fact]
    public void LeaderboardButtonOpensTheLeaderboard()
    {
        Scene scene = Start(1);

        Assert.Null(scene.Click("Leaderboard"));
        Assert.Equal(1, Count("[Social] ShowLeaderboardUI"));
    }

    [Fact]
    public void TheLightSweepsItsYawAndBack()
    {
        Scene scene = Start(1);
        List<float> yaws = new List<float>();
        // The waits add up to 0, 3, 6.1, 9.0 and 12.0 s. The yaw goes from -30 through 0 to 30 in
        // about 6 s, then returns.
        foreach (float seconds in new[] { 0, 3, 3.1f, 2.9f, 3 })
        {
            scene.Wait(seconds);
            yaws.Add(scene.backgroundLight.transform.rotation.eulerAngles.y);
        }

        Assert.Equal(new[] { -30, 0, 30, 0, -30 }, yaws.ConvertAll(yaw => (int)Math.Round(yaw)));
        // The pitch stays at 50 while the yaw sweeps.
        Assert.Equal(50, scene.backgroundLight.transform.rotation.eulerAngles.x);
    }
}
