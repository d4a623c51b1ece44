// Stand-in for UnityEngine.Time: the frame clock advanced by Engine.Tick.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            // deltaTime here is seconds * timeScale with no cap, unlike Unity, which limits it to
            // Time.maximumDeltaTime.
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
