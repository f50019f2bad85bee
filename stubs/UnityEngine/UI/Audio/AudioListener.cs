// Stand-in for Unity's UnityEngine.AudioListener: global volume and pause; also keeps the audio clock.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float _volume = 1f;
        private static bool _pause;
        private static float _pausedAt;
        private static float _pausedTotal;

        static AudioListener()
        {
            EngineLoop.Resetting += ResetStatics;
        }

        public static float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        /// <summary>While true the audio clock stands still, so every playing source holds its place.</summary>
        public static bool pause
        {
            get { return _pause; }
            set
            {
                if (_pause == value)
                {
                    return;
                }
                _pause = value;
                if (value)
                {
                    _pausedAt = Time.unscaledTime;
                }
                else
                {
                    _pausedTotal += Time.unscaledTime - _pausedAt;
                }
            }
        }

        /// <summary>Seconds of unpaused audio time; runs with the frame loop's unscaled time (audio ignores timeScale).</summary>
        internal static float Clock
        {
            get { return (_pause ? _pausedAt : Time.unscaledTime) - _pausedTotal; }
        }

        private static void ResetStatics()
        {
            _volume = 1f;
            _pause = false;
            _pausedAt = 0f;
            _pausedTotal = 0f;
        }
    }
}
