// Stands in for UnityEngine.Time. The host advances it frame by frame (EngineHost.Frame), so
// realtimeSinceStartup is the host's unscaled clock rather than the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime;

        /// <summary>Scaled seconds of this frame.</summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>Scaled seconds since the start.</summary>
        public static float time => (float)s_Time;
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = renderedFrameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            renderedFrameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            s_Time += deltaTime;
            s_UnscaledTime += dt;
        }
    }
}
