using UnityEngine;

namespace Utils
{
    /// <summary>
    /// One audio source for a kind of sound: a loop (engine, steps) that the owner starts and stops
    /// every frame, or single plays (jump, pain). Each start takes a random one of m_clips.
    /// </summary>
    public class SoundLooper : MonoBehaviour
    {
        public AudioSource m_audio;
        public AudioClip[] m_clips;

        public AudioSource Audio { get { return m_audio; } }

        /// <summary>
        /// Only the first call starts the loop; later calls while it runs do nothing.
        /// </summary>
        public void StartLoop()
        {
            if (m_audio.loop && m_audio.isPlaying)
            {
                return;
            }

            m_audio.loop = true;
            Play();
        }

        public void StopLoop()
        {
            if (!m_audio.loop)
            {
                return;
            }

            m_audio.loop = false;
            m_audio.Stop();
        }

        /// <summary>
        /// A sound still playing is cut off only when interrupt is set.
        /// </summary>
        public void PlayOnce(bool interrupt)
        {
            if (m_audio.isPlaying && !interrupt)
            {
                return;
            }

            m_audio.loop = false;
            Play();
        }

        private void Play()
        {
            m_audio.clip = m_clips[Random.Range(0, m_clips.Length)];
            m_audio.Play();
        }
    }
}
