/*
 * Sets up each play test and gives it short helpers. The constructor gives the prefs file a new
 * temporary path, resets the engine, nulls the singleton instances and restores the camera speed,
 * and Dispose deletes that file. Tests launch a mode with Start, advance with Play, Until or
 * GameHost.Frames, and read state through the lookup helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MMO.Framework;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new process would: a fresh engine, no framework singletons and
/// PlayerPrefs in a file of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        EngineHost.Reset();
        // Only classes whose direct base is a closed GTSingleton<> are matched, and reflection
        // sets their private static instance field to null.
        foreach (Type type in typeof(GTData).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(GTSingleton<>)))
        {
            type.BaseType.GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
        // camVelocity is static, so without this line one test's speed would carry into the next.
        GTWorld.camVelocity = new Vector3(0, 0, 2);
    }

    public void Dispose()
    {
        File.Delete(EngineHost.PrefsFile);
    }

    protected static GTWorld World => GTWorld.Instance;

    protected static Component Player => (Component)World.ball ?? (Component)World.tank ?? World.ship;

    protected static void Start(GameMode mode)
    {
        GameHost.Start(mode);
        GameHost.Frames(5);
    }

    protected static void Play(params string[] steps)
    {
        foreach (string step in steps)
        {
            Assert.True(GameHost.Run(step), step);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, at most max of them.
    /// </summary>
    protected static void Until(Func<bool> condition, int max = 1500)
    {
        for (int i = 0; i < max && !condition(); i++)
        {
            GameHost.Frames(1);
        }
        // The condition is checked once more after the loop, so a condition with side effects runs
        // one extra time.
        Assert.True(condition(), "condition not reached in " + max + " frames");
    }

    protected static List<GameObject> Roots(string name) => EngineHost.roots.Where(go => go.name == name).ToList();

    protected static LevelNumberObstacle[] Blocks => World.level.GetComponentsInChildren<LevelNumberObstacle>();

    protected static Transform Panel(string name) => World.mainMenuWindow.transform.Find(name);

    protected static string Text(string path) => World.mainMenuWindow.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
}
