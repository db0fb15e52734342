using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The game keeps its singletons in statics, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does: registers the scenes, loads Loading and runs frames until Gameplay has
/// started. A new start keeps the saved PlayerPrefs file of the previous one when keepSave is true.
/// </summary>
public static class TestGame
{
    static string dataPath;

    public static void start(bool keepSave = false)
    {
        Host.Reset();
        if (!keepSave || dataPath == null)
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
        }
        Host.SetDataPath(dataPath);
        UnityEngine.Random.InitState(1);
        Program.registerScenes();
        SceneManager.LoadScene("Loading");
        for (int i = 0; i < 600 && GameplayController.instance == null; i++) Host.Step();
        Host.Run(0.1f);
    }

    // Saved values by their index in StaticVar.keySaveGame.
    public static int key(int i) => SaveGame.instance.getKey(StaticVar.keySaveGame[i], 0);

    public static void setKey(int i, int v) => SaveGame.instance.setKey(v, StaticVar.keySaveGame[i]);

    /// <summary>
    /// A touch dragged from one world point to another, a frame each step, as the example's down/move/up do.
    /// </summary>
    public static void drag(Vector2 from, Vector2 to)
    {
        Host.SetMouse(from, true, false);
        Host.Step();
        Host.SetMouse(to, false, false);
        Host.Step();
        Host.SetMouse(to, false, true);
        Host.Step();
    }
}
