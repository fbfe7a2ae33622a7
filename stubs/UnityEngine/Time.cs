// Part of the Unity engine stand-in: Time, advanced by the host each frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact, unscaledTimeExact;
        static float m_TimeScale = 1f;

        public static float time => (float)timeExact;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => m_TimeScale;
            set => m_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Unlike Unity, dt is used as given, with no cap from a maximum delta time.
            deltaTime = dt * m_TimeScale;
            unscaledTimeExact += dt;
            timeExact += deltaTime;
        }

        internal static void Reset()
        {
            timeExact = unscaledTimeExact = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            m_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
