// Stand-in for the Unity engine (not Unity's code): time, PlayerPrefs kept in memory and typed as
// Unity's, input set by StandIn.Engine, logging, application, attributes and scene management.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// One frame is 1/60 s, scaled.
        /// </summary>
        public static float deltaTime => timeScale / 60f;

        public static float time { get; internal set; }
    }

    /// <summary>
    /// A key written as float reads as the default through GetInt, and the reverse, as in Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live only in this in-memory dictionary, which Engine.Reset clears, while Unity
        /// keeps PlayerPrefs between sessions.
        /// </summary>
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode
    {
        Space,
        Escape,
        UpArrow,
        DownArrow
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static Touch? touch;
        internal static bool mouse, mouseDown;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touch == null ? 0 : 1;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// The button number is ignored, so every button reads the same state; Unity tracks buttons
        /// 0, 1 and 2 apart.
        /// </summary>
        public static bool GetMouseButton(int button) => mouse;
        public static bool GetMouseButtonDown(int button) => mouseDown;
        public static Touch GetTouch(int index) => touch.Value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag that stops Engine.Frame from stepping, while a Unity player closes the
        /// application.
        /// </summary>
        public static void Quit() => Engine.Quitting = true;

        public static AsyncOperation LoadLevelAsync(int index) => SceneManagement.SceneManager.LoadSceneAsync(index);
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Always 1, since only one scene is ever loaded here; Unity's sceneCount is the number of
        /// scenes currently loaded.
        /// </summary>
        public static int sceneCount => 1;

        public static Scene GetSceneAt(int index) => Engine.scene;

        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(int index) => Engine.pendingLoad = index;

        /// <summary>
        /// Progress rises over a few frames, then the scene loads and isDone turns true.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            var op = new AsyncOperation();
            Engine.pendingAsync = (op, index);
            return op;
        }

        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void Clear() => sceneLoaded = null;
    }
}
