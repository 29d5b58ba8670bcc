// Stand-in for UnityEngine.Time (Unity engine): the clocks of the frame loop, advanced by UnityEngine.Core.Engine.Frame.
namespace UnityEngine
{
    public class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }

        private static float _deltaTime;

        // Inside FixedUpdate, the fixed step, as in Unity.
        public static float deltaTime
        {
            get { return _inFixedUpdate ? fixedDeltaTime : _deltaTime; }
        }

        internal static bool _inFixedUpdate;

        public static float unscaledDeltaTime { get; private set; }

        public static float smoothDeltaTime { get; private set; }

        // Time of the frame loop, not of the wall clock: the Player advances it by the real time between frames.
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; }

        public static float timeSinceLevelLoad
        {
            get { return time - _levelLoadTime; }
        }

        private static float _levelLoadTime;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        static Time()
        {
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float realDelta)
        {
            frameCount++;
            unscaledDeltaTime = realDelta;
            realtimeSinceStartup += realDelta;
            _deltaTime = realDelta * _timeScale;
            time += _deltaTime;
            smoothDeltaTime = frameCount == 1 ? _deltaTime : smoothDeltaTime + (_deltaTime - smoothDeltaTime) * 0.2f;
        }

        internal static void LevelLoaded()
        {
            _levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = _deltaTime = unscaledDeltaTime = smoothDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            _levelLoadTime = 0f;
            _timeScale = 1f;
        }
    }
}
