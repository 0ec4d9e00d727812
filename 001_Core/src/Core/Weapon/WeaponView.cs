using Core.Weapon.Bullets;
using UnityEngine;

namespace Core.Weapon
{
    /// <summary>
    /// Model of a weapon: its pose in the slot or lying in the world, where its bullets spawn,
    /// its aim helper and its fire animation (m_animationType acts on m_animatedPart).
    /// </summary>
    public class WeaponView : MonoBehaviour
    {
        public Vector3 m_slotOffset;
        public Transform m_bulletSpawnPoint;
        public bool m_useBuletSpawnPointOffset = false;
        public Vector3 m_spawnPointOffset;
        public Vector3 m_spawnElerAngles;
        public BaseHelper m_targetHalper;

        public EWeaponAnimationType m_animationType = EWeaponAnimationType.NONE;
        public Transform m_animatedPart;
        public ParticleSystem m_fireParticles;
        public float m_animationTime = 0.2f;
        public float m_moveBackDist = 0.2f;
        public float m_rotateSpeed = 720.0f;

        private Vector3 m_partPos;
        private bool m_inFire = false;
        private float m_shotTime = -1000.0f;

        private void Awake()
        {
            if (m_animatedPart != null)
            {
                m_partPos = m_animatedPart.localPosition;
            }
        }

        /// <summary>
        /// The aim helper stays hidden unless showHelper is set; the owner shows it while aiming.
        /// </summary>
        public void Init(bool showHelper)
        {
            if (m_targetHalper != null)
            {
                m_targetHalper.gameObject.SetActive(showHelper);
            }
        }

        /// <summary>
        /// Continuous fire (ray weapons): ROTATE spins and PARTICLES emit until EndFire.
        /// </summary>
        public void BeginFire()
        {
            m_inFire = true;
            if (m_animationType == EWeaponAnimationType.PARTICLES && m_fireParticles != null)
            {
                m_fireParticles.Play();
            }
        }

        public void EndFire()
        {
            m_inFire = false;
            if (m_fireParticles != null)
            {
                m_fireParticles.Stop();
            }
        }

        /// <summary>
        /// One shot: MOVE_BACK kicks the part back, HIDE hides it (a launched charge) and PARTICLES
        /// bursts, each for m_animationTime.
        /// </summary>
        public void PlayFireAnimation()
        {
            m_shotTime = Time.time;
            if (m_animationType == EWeaponAnimationType.PARTICLES && m_fireParticles != null)
            {
                m_fireParticles.Play();
            }
        }

        private void Update()
        {
            if (m_animatedPart == null)
            {
                return;
            }

            // 0 at the shot, 1 once the animation time has passed.
            float t = Mathf.Clamp01((Time.time - m_shotTime) / m_animationTime);
            switch (m_animationType)
            {
                case EWeaponAnimationType.MOVE_BACK:
                    m_animatedPart.localPosition = m_partPos - Vector3.forward * m_moveBackDist * (1 - t);
                    break;
                case EWeaponAnimationType.ROTATE:
                    if (m_inFire || t < 1)
                    {
                        m_animatedPart.localRotation *= Quaternion.Euler(0, 0, m_rotateSpeed * Time.deltaTime);
                    }
                    break;
                case EWeaponAnimationType.SAW:
                    // A saw keeps running, at double speed while it fires.
                    m_animatedPart.localRotation *= Quaternion.Euler(0, 0, m_rotateSpeed * (m_inFire ? 2 : 1) * Time.deltaTime);
                    break;
                case EWeaponAnimationType.HIDE:
                    m_animatedPart.gameObject.SetActive(t >= 1);
                    break;
            }
        }
    }
}
