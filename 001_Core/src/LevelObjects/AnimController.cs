using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Drives the animator of the owner's current body view (TankView.m_animator). The body is
    /// rebuilt when the vehicle changes, so the animator is looked up on every call; without a
    /// body there is nothing to animate.
    /// </summary>
    public class AnimController
    {
        private ItemView m_owner;

        private Animator Animator
        {
            get
            {
                if (m_owner == null || m_owner.View == null)
                    return null;
                return m_owner.View.m_animator;
            }
        }

        public void Init(ItemView owner)
        {
            m_owner = owner;
        }

        public void UpdateSpeed(float speed)
        {
            var animator = Animator;
            if (animator != null)
                animator.SetFloat("Speed", speed);
        }

        public void SetDead(bool dead)
        {
            SetBool("Dead", dead);
        }

        public void SetFly(bool fly)
        {
            SetBool("Fly", fly);
        }

        public void SetGrounded(bool grounded)
        {
            SetBool("Grounded", grounded);
        }

        public void SetReload(bool reload)
        {
            SetBool("Reload", reload);
        }

        public void SetFire(bool fire)
        {
            SetBool("Fire", fire);
        }

        /// <summary>
        /// The animation set of the weapon in hand; 0 is the empty-handed set.
        /// </summary>
        public void SetItemId(int itemId)
        {
            var animator = Animator;
            if (animator != null)
                animator.SetInteger("ItemId", itemId);
        }

        public void OnBulletSpawn()
        {
            var animator = Animator;
            if (animator != null)
                animator.SetTrigger("Shoot");
        }

        private void SetBool(string name, bool value)
        {
            var animator = Animator;
            if (animator != null)
                animator.SetBool(name, value);
        }
    }
}
