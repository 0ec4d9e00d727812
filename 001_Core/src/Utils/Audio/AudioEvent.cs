using UnityEngine;

namespace Utils.Audio
{
    /// <summary>
    /// Sound asset: a random one of its clips, at a random volume and pitch from its ranges
    /// (x to y), played on the source given.
    /// </summary>
    public class AudioEvent : ScriptableObject
    {
        public AudioClip[] m_clips;
        public Vector2 m_volume = new Vector2(1, 1);
        public Vector2 m_pitch = new Vector2(1, 1);

        public void Play(AudioSource source)
        {
            if (m_clips.Length == 0)
            {
                return;
            }

            source.clip = m_clips[Random.Range(0, m_clips.Length)];
            source.volume = Random.Range(m_volume.x, m_volume.y);
            source.pitch = Random.Range(m_pitch.x, m_pitch.y);
            source.Play();
        }
    }
}
