// Stand-in for UnityEngine.Application: persistent data path set by the host, Quit recorded.
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "StandIn");
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Only sets StandIn.QuitCalled; Unity ends the player instead.
        /// </summary>
        public static void Quit() => StandIn.QuitCalled = true;
        public static void Quit(int exitCode) => StandIn.QuitCalled = true;
    }
}
