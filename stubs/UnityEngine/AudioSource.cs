// Stand-in for UnityEngine.AudioSource: plays for the clip's length on the unscaled clock (nothing is heard).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_End, m_OneShotEnd;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => m_Playing && (loop || Time.unscaledTime < m_End) || Time.unscaledTime < m_OneShotEnd;

        public void Play()
        {
            if (!isActiveAndEnabled || clip is null) return;
            m_Playing = true;
            m_End = Time.unscaledTime + clip.length;
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = 0f;
        }

        /// <summary>
        /// The volumeScale argument is ignored here, while Unity scales the one-shot's loudness by
        /// it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!isActiveAndEnabled || clip is null) return;
            m_OneShotEnd = System.Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length);
        }

        internal override void EnabledChanged(bool on)
        {
            if (!on) Stop();
        }
    }
}
