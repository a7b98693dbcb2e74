using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test begins at the main menu, as the example starts, with a save folder of its own.</summary>
public abstract class Play
{
    protected Play()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Game.Start();
    }

    protected static string SavePath => Path.Combine(Application.persistentDataPath, "state.dat");

    protected static string Run(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands) screen = Game.Run(command);
        return screen;
    }

    /// <summary>Presses the open ring's button of that action.</summary>
    protected static string Act(string action) => Run("act " + (Game.Ring().ToList().FindIndex(b => b.name == action) + 1));

    protected static T Find<T>(string name = null) where T : Component =>
        Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().First(c => name == null || c.name == name);

    protected static POIState Is(string key, bool value = true) => new POIState { key = key, value = value };

    protected static void Set(params string[] keys)
    {
        foreach (var key in keys) GameState.ChangeState(Is(key));
    }

    protected static string[] Markers() => Game.Markers().Select(m => m.poi.name).ToArray();

    protected static string[] Ring() => Game.Ring().Select(b => b.name).ToArray();
}
