/*
 * Targeting for mine placement that does no target selection. It reports no target, full progress,
 * and that auto attack and firing are always allowed. Bullets spawn at the owning character's
 * position.
 */
using UnityEngine;
using LevelObjects;

namespace Core.Weapon
{
    /// <summary>
    /// 地雷布置的简单targeting
    /// </summary>
    public class MinePlaceTargeting : TargeringModule
    {
        public override bool UseTarget
        {
            get
            {
                // With false, callers treat this weapon as not needing a target.
                return false;
            }
        }

        public override void Init(WeaponController weapon)
        {
            base.Init(weapon);
        }

        public override Vector3? GetBulletSpawnPoint()
        {
            // Returning a position here replaces the base's null, and the position is the owner's,
            // not the weapon's.
            return m_weapon.Owner.transform.position;
        }

        public override void OnUpdate()
        {
        }

        public override bool IsCanAutoAttack()
        {
            return true;
        }

        public override float GetProgress()
        {
            // A constant 1 means placement never waits on a lock.
            return 1;
        }

        public override ForeignPlayer GetTarget()
        {
            return null;
        }

        public override void OnShoot()
        {
        }

        public override bool IsInTargeting()
        {
            return true;
        }

        public override bool IsCanBeginFire()
        {
            return true;
        }
    }
}
