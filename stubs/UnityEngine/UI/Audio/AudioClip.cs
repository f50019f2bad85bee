// Stand-in for Unity's UnityEngine.AudioClip: a named length of sound (samples at a frequency), no data.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private int m_Samples;
        [SerializeField] private int m_Frequency = 44100;
        [SerializeField] private int m_Channels = 2;

        public int samples
        {
            get { return m_Samples; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }

        /// <summary>
        /// Unity allocates sample memory for the new clip; here only the sample, channel and
        /// frequency counts are kept, and stream is ignored.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }
    }
}
