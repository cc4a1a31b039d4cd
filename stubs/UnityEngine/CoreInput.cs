// Stand-in for the Unity engine's Input, KeyCode, PlayerPrefs, Application and Screen.
// Keys are pressed by the Player (Engine.PressKey); PlayerPrefs live in a file in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, JoystickButton0 = 330,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class PlayerPrefs
    {
        // Each value is kept with its type's letter (s, i), as Unity keeps the types apart.
        static Dictionary<string, string> prefs = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs)); }

        static string Get(string key, char type) { return prefs.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null; }
        /// <summary>
        /// Each Set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { prefs[key] = type + value; Save(); }

        public static string GetString(string key) { return Get(key, 's') ?? ""; }
        public static void SetString(string key, string value) { Set(key, 's', value); }
        public static int GetInt(string key) { string v = Get(key, 'i'); return v == null ? 0 : int.Parse(v); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17,
    }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        /// <summary>
        /// This stub always reports Android, whatever the host, whereas Unity reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string dataPath { get { return Path.Combine(Engine.Root, "src", "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static void Quit() { Engine.QuitRequested = true; }
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { isDone = true }; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity's Screen reports the real window or display size.
        /// </summary>
        public static int width { get { return 1334; } }
        public static int height { get { return 750; } }
    }
}
