/*
 * Base targeting component for a weapon. Init stores the WeaponController. The virtual queries
 * default to a module that wants a target but has none, cannot fire or auto attack, and reports
 * zero progress and no spawn point.
 */
using UnityEngine;
using LevelObjects;

namespace Core.Weapon
{
    public class TargeringModule : MonoBehaviour
    {
        public virtual bool UseTarget
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set only by Init, and subclasses such as MinePlaceTargeting dereference it, so Init must
        /// run first.
        /// </summary>
        protected WeaponController m_weapon;

        public virtual void Init(WeaponController weapon)
        {
            m_weapon = weapon;
        }

        public virtual bool IsCanAutoAttack()
        {
            return false;
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnShoot()
        {
        }

        public virtual float GetProgress()
        {
            return 0;
        }

        public virtual ForeignPlayer GetTarget()
        {
            return null;
        }

        public virtual bool IsInTargeting()
        {
            return false;
        }

        public virtual bool IsCanBeginFire()
        {
            return false;
        }

        /// <summary>
        /// Null means the module leaves the bullet spawn point to the weapon.
        /// </summary>
        public virtual Vector3? GetBulletSpawnPoint()
        {
            return null;
        }
    }
}
