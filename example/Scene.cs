// The engine's part: loads the scene as Unity would, every object that the scripts reference with a
// blank object for each piece of art, and runs its frames for the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load builds and wires the objects by hand in place of a saved scene. Program then runs one
/// frame, so every active behaviour's Start sees the references set here. Execute and Status work
/// on the same objects afterwards.
/// </summary>
public class Scene
{
    // The menus and buttons that the status line names while they are in view.
    private static readonly string[] _shownNames = { "StartMenu", "GameMenu", "FinishMenu", "Settings", "Privacy", "Leaderboard", "Continue", "Notice" };

    public GameSystem gameSystem;
    public GameMgr gameMgr;
    public Maze[] mazes = new Maze[3];
    public BackgroundLight backgroundLight;

    /// <summary>
    /// Each AddComponent call runs that behaviour's Awake at once. That happens before the fields
    /// below are assigned, so only Start and later calls see the references that Load fills in.
    /// </summary>
    public static Scene Load()
    {
        Scene scene = new Scene();
        GameObject system = Create("GameSystem", null);
        // FindGameObjectWithTag looks objects up by this tag, and only while they are active in
        // the hierarchy.
        system.tag = "GameSystem";
        GameObject mainCamera = Create("Main Camera", null);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        // Prefabs stay out of play, here under an inactive parent.
        GameObject prefabs = Create("Prefabs", null);
        // Children of an inactive object are not active in the hierarchy. Find skips them,
        // FrameLoop calls no Start or Update on them, and gravity leaves the prefab ball where it
        // is.
        prefabs.SetActive(false);
        GameObject ball = Create("Ball", prefabs);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<MeshRenderer>();
        GameObject wall = Create("Wall", prefabs);
        wall.AddComponent<MeshRenderer>();
        wall.AddComponent<BoxCollider>();
        GameObject confetti = Create("Confetti", prefabs);
        confetti.AddComponent<RectTransform>();
        confetti.AddComponent<Image>();

        UIMgr uiMgr = Create("UI", null).AddComponent<UIMgr>();
        uiMgr.startMenu = Create("StartMenu", null);
        uiMgr.gameMenu = Create("GameMenu", null);
        uiMgr.finishMenu = Create("FinishMenu", null);
        uiMgr.settingsButton = Create("Settings", null);
        uiMgr.perfectOutput = Create("Perfect", null).AddComponent<Text>();
        // Privacy and Leaderboard sit under the settings button, so hiding that button also hides
        // them from Click and Status.
        GameObject privacy = Create("Privacy", uiMgr.settingsButton);
        privacy.AddComponent<Button>();
        privacy.AddComponent<GDPROpenButton>();
        GameObject leaderboard = Create("Leaderboard", uiMgr.settingsButton);
        leaderboard.AddComponent<Button>();
        leaderboard.AddComponent<GameCenterButton>();

        GameMgr gameMgr = Create("GameMgr", null).AddComponent<GameMgr>();
        gameMgr.levelMgr = Create("LevelMgr", null).AddComponent<LevelMgr>();
        gameMgr.ballsPool = Create("Balls", null).AddComponent<Pool>();
        // The Ball added to the prefab becomes the pool's prefab; Instantiate copies its whole
        // object and hands back the cloned Ball.
        gameMgr.ballsPool.prefab = ball.AddComponent<Ball>();
        // The three mazes, named Maze1 to Maze3, share one ball pool and one wall prefab.
        for (int i = 0; i < 3; i++)
        {
            scene.mazes[i] = Create("Maze" + (i + 1), null).AddComponent<Maze>();
            scene.mazes[i].ballsPool = gameMgr.ballsPool;
            scene.mazes[i].wallPrefab = wall;
        }
        gameMgr.mazes = scene.mazes;
        gameMgr.keeper = Create("Keeper", null);
        gameMgr.background = Create("Background", null);
        gameMgr.background.AddComponent<MeshRenderer>();
        gameMgr.uiMgr = uiMgr;
        gameMgr.scoreIncrementDisplayMgr = Create("ScoreIncrement", null).AddComponent<ScoreIncrementDisplayMgr>();
        gameMgr.scoreIncrementDisplayMgr.scoreIncrementOutput = Create("ScoreIncrementLabel", null).AddComponent<Text>();
        // Notice and Continue live under the finish menu, so Click and Status reach them only
        // while that menu is shown.
        gameMgr.additionalBallsOutput = Create("Notice", uiMgr.finishMenu).AddComponent<Text>();
        gameMgr.continueButton = Create("Continue", uiMgr.finishMenu);
        gameMgr.continueButton.AddComponent<Button>();
        gameMgr.continueButton.AddComponent<FinishButton>();
        gameMgr.finishAnimationMgr = Create("FinishAnimation", null).AddComponent<FinishAnimationMgr>();
        gameMgr.finishAnimationMgr.finishAnimationParts = Create("ConfettiPool", null).AddComponent<Pool>();
        gameMgr.finishAnimationMgr.finishAnimationParts.prefab = confetti.AddComponent<FinishAnimationPart>();
        scene.gameMgr = gameMgr;

        scene.gameSystem = system.AddComponent<GameSystem>();
        scene.gameSystem.gameMgr = gameMgr;
        scene.gameSystem.uiMgr = uiMgr;
        scene.backgroundLight = Create("Light", null).AddComponent<BackgroundLight>();
        return scene;
    }

    private static GameObject Create(string name, GameObject parent)
    {
        GameObject created = new GameObject(name);
        created.transform.parent = parent == null ? null : parent.transform;
        return created;
    }

    /// <summary>
    /// Runs a typed command; answers what it has to say, or null.
    /// </summary>
    public string Execute(string line)
    {
        // Extra spaces are dropped, so "wait   2" gives two words. An empty line gives none and
        // falls through to the unknown-command answer.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float amount = 0;
        // The amount must be the second of exactly two words and parse with a dot as decimal
        // separator. "drag -30" gives -30, while "wait 1,5" and "wait 1 s" are unknown commands.
        bool hasAmount = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
        if (hasAmount && words[0] == "wait")
        {
            Wait(amount);
            return null;
        }
        if (hasAmount && words[0] == "drag")
        {
            Drag(amount);
            return null;
        }
        // A name containing a space splits into more than two words, so such an object cannot be
        // clicked.
        if (words.Length == 2 && words[0] == "click")
        {
            return Click(words[1]);
        }
        return "unknown command: " + line;
    }

    public void Wait(float seconds)
    {
        // At the default 60 frames per second, "wait 1.5" runs 90 frames and "wait 0.005" rounds
        // to none. A negative time runs none.
        long frames = (long)Math.Round(seconds / Time.deltaTime);
        for (long frame = 0; frame < frames; frame++)
        {
            FrameLoop.Frame();
        }
    }

    /// <summary>
    /// The pointer held and moved the given pixels over 10 frames, then let go.
    /// </summary>
    public void Drag(float pixels)
    {
        // Each of the 10 frames sees the pointer held with a tenth of the distance, so "drag 50"
        // moves 5 pixels per frame. The release only takes effect in the next frame that runs.
        for (int frame = 0; frame < 10; frame++)
        {
            Input.SetPointer(true, pixels / 10);
            FrameLoop.Frame();
        }
        Input.SetPointer(false, 0);
    }

    public string Click(string name)
    {
        // Find sees only objects active in the hierarchy, so a button under a hidden menu answers
        // "not shown". An object without a Button answers the same.
        GameObject target = GameObject.Find(name);
        Button button = target == null ? null : target.GetComponent<Button>();
        if (button == null)
        {
            return name + " is not shown";
        }
        // Listeners run at once, in the order they were added, before any further frame.
        button.onClick.Invoke();
        return null;
    }

    public string Status()
    {
        LevelMgr levelMgr = gameMgr.levelMgr;
        string[] shown = Array.FindAll(_shownNames, name => GameObject.Find(name) != null);
        List<string> poses = new List<string>();
        foreach (Maze maze in mazes)
        {
            // The angles are those passed to Quaternion.Euler, so a maze turned by -45 degrees
            // prints -45, not 315. The 0.# format keeps at most one decimal.
            Vector3 angles = maze.transform.rotation.eulerAngles;
            poses.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.#}/{1:0.#}", angles.z, angles.x));
        }
        return string.Format(CultureInfo.InvariantCulture, "t={0:0.00} state={1} level={2} stage={3} score={4} best={5} balls={6} confetti={7} shown={8} mazes={9}",
            Time.time, gameSystem.GetGameState(), levelMgr.GetLevel(), levelMgr.GetProgress(), levelMgr.GetScore(), levelMgr.GetBestScore(),
            CountShown(gameMgr.ballsPool), CountShown(gameMgr.finishAnimationMgr.finishAnimationParts), string.Join(",", shown), string.Join(",", poses));
    }

    private static int CountShown(Pool pool)
    {
        // Pool frees a part by deactivating it and removing it from used. This counts active parts
        // still in use, so a part hidden while still in used is not counted.
        return pool.used.FindAll(part => part.gameObject.activeSelf).Count;
    }
}
