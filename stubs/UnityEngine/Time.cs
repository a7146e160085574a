// Stand-in for UnityEngine.Time: a simulated clock, each frame exactly 1/60 s of real time.
namespace UnityEngine
{
    /// <summary>
    /// Each frame lasts exactly 1/60 s, unlike Unity, which measures real frame time.
    /// </summary>
    public static class Time
    {
        public const float frameTime = 1f / 60f;
        public static float time => StandIn.inFixed ? StandIn.fixedTime : StandIn.time;
        public static float deltaTime => StandIn.inFixed ? fixedDeltaTime : frameTime * timeScale;
        public static float fixedTime => StandIn.fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime => StandIn.frames * frameTime;
        public static float realtimeSinceStartup => StandIn.frames * frameTime;
        public static int frameCount => StandIn.frames;
    }
}
