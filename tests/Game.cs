using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes afresh for a test: the game's statics back to their first values,
/// settings and saved data from the arguments, Random seeded.
/// </summary>
public static class Game
{
    static readonly Dictionary<FieldInfo, object> firstValues = Snapshot();
    static readonly string[] settings = { "PLAYERPREFS_FILE", "PARSE_FILE", "FB_USER_ID", "FB_FIRST_NAME", "DEVICE_ID" };

    static Dictionary<FieldInfo, object> Snapshot()
    {
        Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
        foreach (Type type in typeof(CharacterScript2).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !type.ContainsGenericParameters) values[f] = f.GetValue(null);
        return values;
    }

    public static CharacterScript2 Controller { get { return Scenes.Controller; } }
    public static CharacterHealth Health { get { return Scenes.Controller._TempRef; } }

    /// <summary>Starts a scene with the given PlayerPrefs and Parse records, and runs its first frame.</summary>
    public static void Start(string scene = "sd2", object prefs = null, object parseRecords = null, string fbUser = null)
    {
        foreach (KeyValuePair<FieldInfo, object> v in firstValues) v.Key.SetValue(null, v.Value);
        foreach (string s in settings) Environment.SetEnvironmentVariable(s, null);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Write(prefs ?? new { }));
        if (parseRecords != null) Environment.SetEnvironmentVariable("PARSE_FILE", Write(parseRecords));
        Environment.SetEnvironmentVariable("DEVICE_ID", "device-1");
        if (fbUser != null)
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", fbUser);
            Environment.SetEnvironmentVariable("FB_FIRST_NAME", "Ann");
        }
        UnityEngine.Random.seed = 7;
        Program.Start(scene);
        Engine.Frame();
    }

    static string Write(object data)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, JsonSerializer.Serialize(data));
        return path;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>Runs frames until the condition holds; false if it never did.</summary>
    public static bool Until(Func<bool> condition, int frames = 600)
    {
        for (int i = 0; i < frames && !condition(); i++) Engine.Frame();
        return condition();
    }

    /// <summary>Places a copy of a scene prefab on the rider's lane, some distance ahead of the bed.</summary>
    public static GameObject Ahead(GameObject prefab, float distance, float height = 0.12f)
    {
        Vector3 bed = Controller.bed.transform.position;
        return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(Controller.transform.position.x, bed.y + height, bed.z + distance), Quaternion.identity);
    }

    /// <summary>Runs frames, giving the backend's pool threads time, until the saved Parse records hold the text.</summary>
    public static bool UntilSaved(string text)
    {
        return Until(() =>
        {
            System.Threading.Thread.Sleep(5);
            return File.ReadAllText(Environment.GetEnvironmentVariable("PARSE_FILE")).Replace(" ", "").Replace("\n", "").Contains(text);
        }, 400);
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static void Click(string name) { Assert.Empty(Program.Run("click " + name)); }
}
