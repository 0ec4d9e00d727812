using LevelObjects;
using UnityEngine;
using Utils.Audio;

namespace Core.Weapon
{
    /// <summary>
    /// Muzzle or beam effect of a weapon. Instances live at the bullet spawn point while firing;
    /// the prefab itself also spawns the ground and hit effects where a traced shot lands.
    /// </summary>
    public class WeaponViewEffect : MonoBehaviour
    {
        public bool m_localSpace = true;
        public ParticleSystem[] m_fireLoop;
        public ParticleSystem[] m_shootEffects;
        public LineRenderer m_beam;
        public Transform m_beamEnd;
        public AudioSource m_audio;
        public AudioEvent m_shootSound;
        public float m_endFireTime = 1.0f;
        public Transform m_groundEffect;
        public float m_hitEffectTime = 2.0f;

        private float m_maxDist = 0.0f;

        public bool InFire { get; private set; }

        /// <summary>
        /// Beam length along the local forward axis; the beam end marker sits at its tip.
        /// </summary>
        public float MaxDist
        {
            get { return m_maxDist; }
            set
            {
                m_maxDist = value;
                if (m_beam != null)
                {
                    m_beam.SetPosition(1, new Vector3(0, 0, value));
                }
                if (m_beamEnd != null)
                {
                    m_beamEnd.localPosition = new Vector3(0, 0, value);
                }
            }
        }

        public void BeginFire()
        {
            InFire = true;
            foreach (var ps in m_fireLoop)
            {
                ps.Play();
            }
        }

        /// <summary>
        /// Stops the emission and returns how long the object must live on for its particles to
        /// fade.
        /// </summary>
        public float EndFire()
        {
            InFire = false;
            foreach (var ps in m_fireLoop)
            {
                ps.Stop();
            }
            return m_endFireTime;
        }

        public void OnShoot()
        {
            foreach (var ps in m_shootEffects)
            {
                ps.Play();
            }
            if (m_audio != null && m_shootSound != null)
            {
                m_shootSound.Play(m_audio);
            }
        }

        public void CreareGroundEffect(RaycastHit hit, Vector3 dir)
        {
            if (m_groundEffect != null)
            {
                Factory.Instance.SpawnEffect(m_groundEffect, hit.point, Quaternion.LookRotation(hit.normal), m_hitEffectTime);
            }
        }

        /// <summary>
        /// Chunk 2 (layer 19) gets the factory's head hit effect, any other the body one; it faces
        /// back along the shot.
        /// </summary>
        public void CreareHitEffect(int chunkId, RaycastHit hit, Vector3 dir)
        {
            Transform effect = chunkId == 2 ? Factory.Instance.m_hitEffectHead : Factory.Instance.m_hitEffectBody;
            if (effect != null)
            {
                Factory.Instance.SpawnEffect(effect, hit.point, Quaternion.LookRotation(-dir), m_hitEffectTime);
            }
        }
    }
}
