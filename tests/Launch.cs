using System;
using System.IO;
using System.Reflection;
using ByteDance.Union;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a fresh launch: engine and managers reset, a new save folder, a seeded Random.
/// </summary>
public static class Launch
{
    public static void ResetManagers()
    {
        foreach (Type t in new[] { typeof(BaseManager<EventManager>), typeof(BaseManager<ADSManager>), typeof(BaseManager<AppLogManager>) })
            t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static string NewSave()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Loads the scene on the save folder and runs the first frame.</summary>
    public static GameManager Start(string save = null, bool noAd = false)
    {
        ResetManagers();
        SDK.NoAd = noAd;
        UnityEngine.Random.InitState(7);
        Scene.Load(save ?? NewSave());
        Engine.Step();
        return GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    /// <summary>A second launch on the same save, past the first match that a new save starts.</summary>
    public static GameManager Again(bool noAd = false)
    {
        return Start(Application.persistentDataPath, noAd);
    }

    public static string Text(string path)
    {
        return GameConsole.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }
}
