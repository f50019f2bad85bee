// Stand-in for Unity's UnityEngine.Time; the frame loop (EngineLoop) advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static float _deltaTime;
        internal static float _unscaledDeltaTime;
        internal static bool _inFixedStep;

        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }

        /// <summary>
        /// Unity's Time has no such reset; this one leaves time, unscaledTime and fixedTime at
        /// their values.
        /// </summary>
        internal static void Reset()
        {
            _deltaTime = _unscaledDeltaTime = 0f;
            _inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
