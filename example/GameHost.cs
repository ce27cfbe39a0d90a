using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part and no more: starts GTLauncher as the first scene does, builds MainScene's
/// objects when the launcher loads it, runs the frames with the pointer from input steps, and tells
/// what the screen shows.
/// </summary>
public static class GameHost
{
    private static Vector3 pointer;

    static GameHost()
    {
        SceneManager.sceneLoaded += scene =>
        {
            if (scene.name == "MainScene")
            {
                BuildMainScene();
            }
        };
    }

    /// <summary>
    /// A new start of the player with the launcher's gameMode set before its Awake, as in the scene.
    /// </summary>
    public static GTLauncher Start(GameMode mode)
    {
        EngineHost.Reset();
        GameObject go = new GameObject("GTLauncher");
        go.SetActive(false);
        GTLauncher launcher = go.AddComponent<GTLauncher>();
        launcher.gameMode = mode;
        go.SetActive(true);
        return launcher;
    }

    private static void BuildMainScene()
    {
        new GameObject("GTLayer").AddComponent<GTLayer>();

        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        CameraController controller = cam.AddComponent<CameraController>();
        GameObject trigger = new GameObject("MotionTrigger");
        trigger.layer = GTLayer.LayerMotionTrigger;
        trigger.transform.parent = cam.transform;
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(10, 20, 2);
        trigger.AddComponent<Rigidbody>();
        controller.motionTrigger = trigger.transform;

        GTWorld world = new GameObject("GTWorld").AddComponent<GTWorld>();
        world.gameCamera = controller;
        world.stageNumber = Label("stageNumber");
        world.stageStartLine = Label("stageStartLine");
        world.percent25TextMesh = Label("percent25TextMesh");
        world.percent50TextMesh = Label("percent50TextMesh");
        world.percent75TextMesh = Label("percent75TextMesh");
        world.endFinishLine = new GameObject("endFinishLine");
    }

    private static TextMeshPro Label(string name)
    {
        return new GameObject(name).AddComponent<TextMeshPro>();
    }

    public static void Frames(int count, Action report = null)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Step();
            report?.Invoke();
        }
    }

    /// <summary>
    /// Runs one input step: wait N, down X Y, move X Y, up or tap X Y. Each takes at least a frame;
    /// false when the step can't be read.
    /// </summary>
    public static bool Run(string step, Action report = null)
    {
        string[] w = step.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] n = new float[w.Length - 1];
        for (int i = 1; i < w.Length; i++)
        {
            if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]))
            {
                return false;
            }
        }
        switch (w.Length > 0 ? w[0] + n.Length : "")
        {
            case "wait1":
                Frames((int)n[0], report);
                return true;
            case "down2":
            case "move2":
                Pointer(true, new Vector3(n[0], n[1], 0), report);
                return true;
            case "up0":
                Pointer(false, pointer, report);
                return true;
            case "tap2":
                Pointer(true, new Vector3(n[0], n[1], 0), report);
                Pointer(false, pointer, report);
                return true;
        }
        return false;
    }

    private static void Pointer(bool held, Vector3 position, Action report)
    {
        pointer = position;
        EngineHost.SetPointer(held, position.x, position.y);
        Frames(1, report);
    }

    /// <summary>
    /// What a player would see, by item: state, progress, pawns, level, player, panel and blocks.
    /// </summary>
    public static Dictionary<string, string> Seen()
    {
        Dictionary<string, string> seen = new Dictionary<string, string>();
        GTWorld world = GTWorld.Instance;
        if (world == null || world.level == null)
        {
            return seen;
        }
        seen["state"] = world.state + " " + world.gameOverType;
        seen["progress"] = world.progress + "%";
        seen["pawns"] = world.pawns.Count.ToString();
        seen["level"] = GTData.Prefs.level.ToString();
        Component player = (Component)world.ball ?? (Component)world.tank ?? world.ship;
        if (player != null)
        {
            Vector3 p = player.transform.position;
            seen["player"] = string.Format(CultureInfo.InvariantCulture, "x {0:F1} z {1:F0}", p.x, p.z);
        }
        if (world.mainMenuWindow != null)
        {
            seen["panel"] = string.Join(" | ", world.mainMenuWindow.transform.GetComponentsInChildren<Text>().Select(t => t.text));
        }
        LevelNumberObstacle[] blocks = world.level.GetComponentsInChildren<LevelNumberObstacle>();
        int hitsLeft = blocks.Sum(b => int.Parse(b.GetComponentInChildren<TextMesh>().text));
        seen["blocks"] = blocks.Length + " (hits left " + hitsLeft + ")";
        return seen;
    }
}
