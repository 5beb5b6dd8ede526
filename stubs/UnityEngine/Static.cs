// Stand-in for the Unity engine's static services: Time, Input, PlayerPrefs, Application, Screen,
// Debug, SystemInfo, Resources and the immediate-mode GUI button. PlayerPrefs live in memory and,
// when the PLAYERPREFS_FILE setting names a file, in that JSON file: loaded at start, written on
// Save and on quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; realtimeSinceStartup = 0; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
            // realtimeSinceStartup counts the simulated seconds passed to Advance, unlike Unity,
            // where it follows the wall clock.
            realtimeSinceStartup += seconds;
        }
    }

    public enum KeyCode { LeftArrow, RightArrow, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static bool mouseDown, mouseUp;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// Only button 0 is ever down or up here; other buttons always give false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void Clear()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseDown = mouseUp = false;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Load(string path)
        {
            lock (values)
            {
                file = string.IsNullOrEmpty(path) ? null : path;
                values.Clear();
                if (file == null || !File.Exists(file)) return;
                foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.ToString();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (values) return values.ContainsKey(key) && values[key] is int ? (int)values[key] : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (values) return values.ContainsKey(key) && values[key] is string ? (string)values[key] : defaultValue;
        }

        public static void SetInt(string key, int value) { lock (values) values[key] = value; }
        public static void SetString(string key, string value) { lock (values) values[key] = value; }

        public static void Save()
        {
            lock (values)
                if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }

        /// <summary>At the end of the frame the running scene is destroyed and the named one built.</summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        /// <summary>
        /// Loads exactly as LoadLevel does, unlike Unity, where it loads in the background and
        /// returns an AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) { Engine.pendingLevel = name; }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum ScreenOrientation { Portrait }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 by 800, unlike Unity, where these report the actual screen size.
        /// </summary>
        public const int width = 480, height = 800;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log: " + (message ?? "Null")); }
    }

    public static class SystemInfo
    {
        /// <summary>The DEVICE_ID setting, else this machine's name.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("DEVICE_ID") ?? "device-" + Environment.MachineName; }
        }
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { GC.Collect(); }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUI
    {
        /// <summary>True in the OnGUI call of the frame in which the host pressed the button so labelled.</summary>
        public static bool Button(Rect position, GUIContent content)
        {
            if (Engine.pressedButton != content.text) return false;
            Engine.pressedButton = null;
            return true;
        }
    }
}
