/*
 * Runs one level made of three mazes stacked 36 units apart downward. Init colours the scene by
 * level band, prepares the mazes and puts the keeper and camera at the first maze. HandleDelta
 * forwards input to the current maze. When Update sees that maze go inactive, FinishSubLevel
 * awards any perfect bonus and advances progress. It then either slides camera and balls down to
 * the next maze or, after the third, ends the level with ads, score reporting and the finish menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour
{
    private bool _isActive;
    private bool _isStarted;
    /// <summary>
    /// While true, input and Update's completion check are ignored, so a finished maze starts
    /// FinishSubLevel only once.
    /// </summary>
    private bool _isInTransition;

    // References
    public LevelMgr levelMgr;

    public Maze[] mazes;
    /// <summary>
    /// Index into mazes of the maze being played; maze i sits at y = -36 * i.
    /// </summary>
    private int _curMaze;

    public GameObject keeper;
    public GameObject background;
    public Pool ballsPool;

    public UIMgr uiMgr;

    public ScoreIncrementDisplayMgr scoreIncrementDisplayMgr;

    public Text additionalBallsOutput;
    public GameObject continueButton;

    public FinishAnimationMgr finishAnimationMgr;

    /// <summary>
    /// Six colour bands with columns 0 maze, 1 background and 2 ball.
    /// </summary>
    public static Color[,] mapColors = { { new Color(49.0f / 255, 56.0f / 255, 255.0f / 255), new Color(148.0f / 255, 157.0f / 255, 255.0f / 255), new Color(255.0f / 255, 168.0f / 255, 0.0f / 255) },
    { new Color(255.0f / 255, 49.0f / 255, 64.0f / 255), new Color(255.0f / 255, 148.0f / 255, 179.0f / 255), new Color(231.0f / 255, 255.0f / 255, 0.0f / 255) },
    { new Color(169.0f / 255, 49.0f / 255, 255.0f / 255), new Color(195.0f / 255, 148.0f / 255, 255.0f / 255), new Color(192.0f / 255, 255.0f / 255, 0.0f / 255) },
    { new Color(40.0f / 255, 180.0f / 255, 56.0f / 255), new Color(130.0f / 255, 207.0f / 255, 148.0f / 255), new Color(255.0f / 255, 184.0f / 255, 0.0f / 255)},
    { new Color(255.0f / 255, 49.0f / 255, 228.0f / 255), new Color(255.0f / 255, 148.0f / 255, 255.0f / 255), new Color(192.0f / 255, 255.0f / 255, 0.0f / 255)},
    { new Color(180.0f / 255, 124.0f / 255, 40.0f / 255), new Color(207.0f / 255, 197.0f / 255, 130.0f / 255), new Color(255.0f / 255, 0.0f / 255, 3.0f / 255)}};

    public static Color mazeColor;
    public static Color ballColor;

    private int _interstitialCount;

    void Awake()
    {
        _isActive = false;
    }

    public void Init()
    {
        scoreIncrementDisplayMgr.Init();
        ballsPool.Init();
        _isActive = true;
        _isStarted = false;
        _isInTransition = false;
        levelMgr.Init();

        // The band row is (level - 1) / 5 modulo 6, so levels 1–5 use row 0 and 12 uses row 2, and
        // 31 wraps back to row 0.
        background.GetComponent<MeshRenderer>().material.color = mapColors[(levelMgr.GetLevel() - 1) / 5 % mapColors.GetLength(0), 1];

        mazeColor = mapColors[(levelMgr.GetLevel() - 1) / 5 % mapColors.GetLength(0), 0];
        ballColor = mapColors[(levelMgr.GetLevel() - 1) / 5 % mapColors.GetLength(0), 2];

        // Only the first maze gets balls and is turned to 0; the other two start at 90 until
        // reached.
        for (int i = 0; i < 3; i++)
        {
            mazes[i].Init(levelMgr.GetLevel(), i);

            if (i == 0)
            {
                mazes[i].GenerateBalls();
                mazes[i].SetTargetXRotation(0, true);
            }
            else
            {
                mazes[i].SetTargetXRotation(90, true);
            }
        }

        _curMaze = 0;
        keeper.SetActive(true);
        keeper.transform.position = new Vector3(0, -36 * _curMaze, 0);
        // The camera always sits 5 units above the current maze's level, at z -60.
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().transform.position = new Vector3(0, 5 + (-36 * _curMaze), -60);
    }

    public void HandleDelta(float delta)
    {
        // _isStarted is cleared by Init, so the game-start event fires once per Init, on the first
        // input.
        if (!_isStarted) { _isStarted = true; VoodooSauce.OnGameStarted(); }
        if (_isActive && !_isInTransition)
        {
            mazes[_curMaze].HandleDelta(delta);
        }
    }

    public void Update()
    {
        if (!_isActive || _isInTransition) return;
        if (!mazes[_curMaze].IsActive())
        {
            // StartCoroutine runs FinishSubLevel up to its first yield at once, so _isInTransition
            // is already set before the next Update.
            StartCoroutine(FinishSubLevel());
            Debug.Log("游戏中=====");
        }
    }

    private IEnumerator FinishSubLevel()
    {
        _isInTransition = true;
        yield return new WaitForSeconds(0.26f);

        // The flag is cleared here, but within the same frame either _isActive goes false or
        // SubLevelTransition sets the flag again, so Update never sees the gap.
        _isInTransition = false;

        CheckPerfect();


        VoodooSauce.TrackCustomEvent("Sublevel passed");

        levelMgr.IncProgress();
        // Three cleared mazes complete the level.
        if (levelMgr.GetProgress() == 3)
        {
            _isActive = false;
            Debug.Log("游戏结束");

            StartCoroutine(ShowFinishMenu());
            keeper.SetActive(false);
            
        } else
        {
            StartCoroutine(SubLevelTransition());
        }
    }

    private void CheckPerfect()
    {
        bool perfect = true;
        // A sublevel is perfect only if every ball in use has dropped at least 20 units below the
        // current maze's level, e.g. below y = -20 for maze 0.
        foreach (Ball ball in ballsPool.used)
        {
            if (ball.transform.position.y > -36 * _curMaze - 20)
            {
                perfect = false;
            }
        }

        float perfectM = 1.0f;
        // The time allowance shrinks with level: 2.8 at level 1, 2.0 at level 5, and 1.0 from
        // level 10 on.
        if (levelMgr.GetLevel() < 10) perfectM += 2.0f - 0.2f * levelMgr.GetLevel();

        // The bonus is paid only if the maze finished within perfectM times its multiplier plus
        // 0.25 s after its first ball time.
        if (perfect && mazes[_curMaze].GetFirstBallTime() + perfectM * mazes[_curMaze].GetPerfectMultiplier() + 0.25f > Time.time)
        {
            // Level 1 earns 1 * (100 + 0) = 100, while level 7 adds a band term: 7 * (100 + 5 *
            // Maze.ballMult).
            int toAdd = levelMgr.GetLevel() * (100 + (levelMgr.GetLevel() - 1) / 5 * 5 * Maze.ballMult);
            uiMgr.RenderPerfect(toAdd);
            levelMgr.AddScore(toAdd);
        }
    }

    private IEnumerator ShowFinishMenu()
    {
        Debug.Log("游戏结束界面");
        // The first three finished levels each call showInters on the Android activity. The fourth
        // resets the counter and prefers showVideo when hasVideoAds returns true. The counter
        // lives on this component and is not reset by Init.
        if (_interstitialCount < 3)
        {
            _interstitialCount++;
            AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject plugin = pluginClass.GetStatic<AndroidJavaObject>("currentActivity");
            plugin.Call("showInters");
        }
        else
        {
            _interstitialCount = 0;
            AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject plugin = pluginClass.GetStatic<AndroidJavaObject>("currentActivity");
            bool hasVideo = plugin.Call<bool>("hasVideoAds");
            if (hasVideo)
            {
                plugin.Call("showVideo");
            }
            else
            {
                plugin.Call("showInters");
            }

        }
            
        // The best score, not the current score, goes to the leaderboard, and the level is
        // incremented before the menu checks it below.
        Social.ReportScore(levelMgr.GetBestScore(), "lb_top_score", (bool res) => { });
        VoodooSauce.OnGameFinished(levelMgr.GetScore());
        levelMgr.IncLevel();
        finishAnimationMgr.Init();

        yield return new WaitForSeconds(1.5f);
        GameObject.FindGameObjectWithTag("GameSystem").GetComponent<GameSystem>().FinishGame(true);

        // After the increment, levels that open a new band of five (6, 11, …) show the extra-balls
        // label before the continue button.
        if (levelMgr.GetLevel() % 5 != 1)
        {
            additionalBallsOutput.gameObject.SetActive(false);
            continueButton.SetActive(true);
        }
        else
        {
            continueButton.SetActive(false);
            additionalBallsOutput.text = "+20 颗球";
            additionalBallsOutput.gameObject.SetActive(true);
            for (float t = 0; t < 0.5f; t += Time.deltaTime)
            {
                // The font size grows linearly to 230 over 0.4 s, then shrinks 30 over the last
                // 0.1 s, e.g. t = 0.45 gives 215. It is then fixed at 200.
                additionalBallsOutput.fontSize = Mathf.RoundToInt(t >= 0.4f ? 230f - (t - 0.4f) / 0.1f * 30f : t / 0.4f * 230);
                yield return null;
            }

            additionalBallsOutput.fontSize = 200;
            yield return new WaitForSeconds(1.3f);
            continueButton.SetActive(true);
        }
    }

    private IEnumerator SubLevelTransition()
    {
        _isInTransition = true;
        Camera mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // The balls in use are copied into a list after CleanBalls, so the same set is moved and
        // then removed however the pool changes during the waits.
        List<Ball> ballsList = new List<Ball>();

        mazes[_curMaze].CleanBalls();
        foreach (Ball ball in ballsPool.used)
        {
            ballsList.Add(ball);
        }

        // The collider stays off while the maze turns away and the balls are carried, and is
        // turned back on after the slide.
        mazes[_curMaze].TurnCollider(false);
        yield return new WaitForSeconds(0.2f);

        mazes[_curMaze].SetTargetXRotation(-90, false);

        for (float t = 0; t < 0.6f; t += Time.deltaTime)
        {
            foreach (Ball ball in ballsList)
            {
                // Balls higher than 8 units above the next maze's level move at 60 units per
                // second toward a point 7 above it. For maze 0 that target is y = -29.
                if (ball.transform.position.y > -36 * (_curMaze + 1) + 8)
                {
                    ball.transform.position = Vector3.MoveTowards(ball.transform.position, new Vector3(0, -36 * (_curMaze + 1) + 7, 0), Time.deltaTime * 2.0f * 30);
                }
            }

            // The camera slides linearly by 36 units over 0.6 s, ending one maze lower.
            mainCamera.transform.position = new Vector3(0, 5 + -36 * _curMaze - 36 * t / 0.6f, -60);

            yield return null;
        }

        mazes[_curMaze].TurnCollider(true);
        foreach (Ball ball in ballsList)
        {
            ball.ForceRemove();
        }

        // Only the carried balls are removed; the next maze then generates its own and turns to
        // face the camera.
        _curMaze++;

        mainCamera.transform.position = new Vector3(0, (5 + -36 * _curMaze), -60);
        keeper.transform.position = new Vector3(0, -36 * _curMaze, 0);
        keeper.SetActive(true);

        mazes[_curMaze].GenerateBalls();
        mazes[_curMaze].SetTargetXRotation(0, false);
        _isInTransition = false;
    }
}
