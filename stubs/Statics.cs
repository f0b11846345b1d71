// Stand-in for the Unity engine, kept to the members this project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Time
{
    public static float timeScale = 1;
    /// <summary>
    /// A fixed thirtieth of a second times timeScale, while Unity measures each frame's real
    /// duration.
    /// </summary>
    public static float deltaTime => timeScale / 30;
    public static float timeSinceLevelLoad { get; internal set; }
}

public enum KeyCode { Escape = 27 }
public static class Input
{
    public static Vector3 mousePosition => Engine.mouse;
    public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    /// <summary>
    /// Only button 0 is modelled, so other buttons always read false here, unlike in Unity.
    /// </summary>
    public static bool GetMouseButton(int button) => button == 0 && Engine.held;
    public static bool GetMouseButtonDown(int button) => button == 0 && Engine.held && !Engine.wasHeld;
    public static bool GetMouseButtonUp(int button) => button == 0 && !Engine.held && Engine.wasHeld;
}

public static class Random
{
    static readonly System.Random random = new();
    public static float value => (float)random.NextDouble();
    public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    public static float Range(float min, float max) => min + (max - min) * value;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
public static class Application
{
    static string path = Path.GetFullPath("Saves");
    public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static int targetFrameRate;
    public static bool quitRequested;
    public static string persistentDataPath
    {
        get => Directory.CreateDirectory(path).FullName;
        set => path = value;
    }
    /// <summary>
    /// Prints and sets a flag instead of closing the application as Unity does.
    /// </summary>
    public static void Quit()
    {
        Console.WriteLine("Quit");
        quitRequested = true;
    }
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
}

// A "key<tab>value" line each, read and written on every call.
public static class PlayerPrefs
{
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
    static Dictionary<string, string> Read() => File.Exists(FilePath)
        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new();
    public static bool HasKey(string key) => Read().ContainsKey(key);
    public static string GetString(string key) => Read().GetValueOrDefault(key, "");
    public static void SetString(string key, string value)
    {
        var prefs = Read();
        prefs[key] = value;
        File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
    }
}
