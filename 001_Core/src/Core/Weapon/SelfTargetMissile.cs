/*
 * Holds the range, angle, lock time and layer settings and the state fields for a lock-on module.
 * It overrides no base member, so it behaves with TargeringModule's defaults.
 */
using UnityEngine;
using LevelObjects;

namespace Core.Weapon
{
    // 追踪模块
    public class SelfTargetMissile : TargeringModule
    {
		public float m_targetingTime;
        public float m_distance;
        public float m_angle;
        public LayerMask m_layerMask;

        private ForeignPlayer m_target;

        /// <summary>
        /// The three stages a lock goes through: searching, locking, locked.
        /// </summary>
        public enum State
        {
            FIND, // 寻找目标中
            TARGETING, // 锁定中
            TARGET_LOCKED, // 已经锁定
        }

        private State m_state;
        private float m_startTargetingTime;
        private float m_oldFindTargetTime;
    }
}
