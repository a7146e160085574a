// Stand-in for UnityEngine's global settings (RenderSettings, QualitySettings, Cursor, Screen), Gizmos and UnityEngine.Analytics: values are held, nothing is sent.
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity = 0.01f;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static Material skybox;

        // Called by StandIn.Reset(): resets every static state VIEW keeps.
        internal static void ResetState()
        {
            fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f; fogMode = FogMode.ExponentialSquared;
            skybox = null;
            QualitySettings.vSyncCount = 1;
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Screen.width = 1920; Screen.height = 1080;
            EventSystems.EventSystem.current = null;
            UI.Graphic.ResetState();
            AudioSource.ResetState();
            ParticleSystem.ResetState();
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is a settable field that starts at 1920x1080; in Unity, Screen.width and
        /// height are read-only and give the actual window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>
        /// Draws nothing in this stub; Unity draws the named icon in the Scene view.
        /// </summary>
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        /// <summary>
        /// Always returns Ok and sends nothing, unlike Unity, which sends the queued events.
        /// </summary>
        public static AnalyticsResult FlushEvents() => AnalyticsResult.Ok;
    }

    // Every event is appended to Sent as (name, data); standard events use the engine's names (level_start, ...).
    public static class AnalyticsEvent
    {
        public static readonly List<(string name, IDictionary<string, object> data)> Sent = new List<(string, IDictionary<string, object>)>();

        internal static void ResetState() { Sent.Clear(); }

        static AnalyticsResult Record(string name, IDictionary<string, object> data, params (string, object)[] std)
        {
            var d = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
            foreach (var (k, v) in std) if (v != null) d[k] = v;
            Sent.Add((name, d));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null) => Record(customEventName, eventData);
        public static AnalyticsResult GameOver(string levelName = null, IDictionary<string, object> eventData = null) => Record("game_over", eventData, ("level_name", levelName));
        public static AnalyticsResult LevelStart(string levelName, int levelIndex, IDictionary<string, object> eventData = null) => Record("level_start", eventData, ("level_name", levelName), ("level_index", levelIndex));
        public static AnalyticsResult LevelQuit(int levelIndex, IDictionary<string, object> eventData = null) => Record("level_quit", eventData, ("level_index", levelIndex));
        public static AnalyticsResult ScreenVisit(string screenName, IDictionary<string, object> eventData = null) => Record("screen_visit", eventData, ("screen_name", screenName));
    }
}
