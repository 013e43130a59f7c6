using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example host's scenes afresh for a test and drives them as the host does.</summary>
public static class Play
{
    public static readonly List<string> output = new List<string>();

    public static void Start(string scene = "TitleScreen", string readyAds = "helper,neutral")
    {
        PlayerPrefs.path = System.IO.Path.GetTempFileName();
        Data.New();
        Data.Save();
        Audio.muteBgm = Audio.muteSfx = false;
        AdsorbAds.ready = readyAds;
        output.Clear();
        Engine.output = output.Add;
        Scenes.Register();
        Engine.Reset();
        Engine.LoadScene(scene);
    }

    /// <summary>Reads the save back from a copy of the prefs file, so what Data holds comes from disk.</summary>
    public static void LoadSave()
    {
        string copy = System.IO.Path.GetTempFileName();
        System.IO.File.Copy(PlayerPrefs.path, copy, true);
        PlayerPrefs.path = copy;
        Data.Load();
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Execute(command);
    }

    public static T Get<T>(string path) where T : Component
    {
        return Program.Find(path).GetComponent<T>();
    }

    /// <summary>The first component of that type in the running scene.</summary>
    public static T Find<T>() where T : Component
    {
        foreach (var go in Engine.SceneObjects()) if (go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    public static string Text(string path)
    {
        return Get<UnityEngine.UI.Text>(path).text;
    }
}
