// Stand-in for Unity's UnityEngine.Application, RuntimePlatform and LogType: a desktop player, Debug lines raised to logMessageReceived, data under GAME_DATA_DIR or the user's local app data.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised with each line that Debug.Log writes.</summary>
        public static event LogCallback logMessageReceived;

        internal static void Logged(object message) { var h = logMessageReceived; if (h != null) h(message == null ? "Null" : message.ToString(), "", LogType.Log); }

        public static RuntimePlatform platform { get; set; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static string version { get; set; } = "1.0";

        public static bool isEditor { get { return false; } }

        public static int targetFrameRate { get; set; } = -1;

        // Read on each use, so a host may point GAME_DATA_DIR elsewhere at any time.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (!string.IsNullOrEmpty(dir)) return dir;
                string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
                return Path.Combine(local, "PetGame");
            }
        }
    }
}
