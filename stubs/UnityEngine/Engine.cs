// Stand-in for the Unity player's loop: what the Player (the start) calls to run the project's scripts.
// Not a Unity API: the one entry point of this engine stand-in.
using System;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The repo root: src/Assets is Application.dataPath, web map folders are relative to it.</summary>
        public static string Root;
        /// <summary>Application.persistentDataPath (PlayerPrefs live in a file there).</summary>
        public static string PersistentDataPath;
        /// <summary>The web map file (lines "URL-PREFIX FOLDER"), stubs/web/map.txt unless the Player is given another.</summary>
        public static string WebMapFile;
        /// <summary>The picture WebCamTexture shows (--camera FILE), or null for blank frames.</summary>
        public static string CameraFile;

        /// <summary>Raised once a frame, after the scripts' Updates and coroutines (FairyGUI's tweens and transitions tick here).</summary>
        public static event Action onFrame;

        internal static void RaiseFrame() { onFrame?.Invoke(); }
    }
}
