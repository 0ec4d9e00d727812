/*
 * An instant-hit laser bullet. Init sets the owner's fire effect at m_index to zero length and
 * moves it to this bullet. Each update, until m_bExplosion is set, it raycasts forward over speed
 * times life time. A hit on a foreign player sends a damage request to the server, and every hit
 * explodes the bullet. The effect's MaxDist is then set to the hit distance or to full range.
 */
using UnityEngine;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using System.Collections.Generic;

namespace Core.Weapon.Bullets
{
    // 直线激光
    public class SimpleRay : BaseBullet
    {
        public int m_index;
        public LayerMask m_mask;

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void Init(WeaponController owner, float attackPower)
        {
            base.Init(owner, attackPower);

            // Both null and out-of-range m_index skip the effect, so a missing effect slot never
            // throws here.
            if (Owner.ActiveFireEffects != null && m_index < Owner.ActiveFireEffects.Length)
            {
                //设置激光距离和位置
                Owner.ActiveFireEffects[m_index].MaxDist = 0f;
                Owner.ActiveFireEffects[m_index].transform.position = transform.position;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Raycasting stops once m_bExplosion is true.
            if (!m_bExplosion)
            {
                CheckBulletCollision();
            }
        }

        // 检测射击碰撞
        private void CheckBulletCollision()
        {
            // 射击范围内检测目标
            RaycastHit hit;
            Ray ray = new Ray(transform.position, transform.forward);
            // Speed 30 and life time 0.5 give a 15 unit range.
            float distance = this.Record.speed.Value * this.Record.life_time.Value;
            bool hitObj = false;
            // Only the nearest collider in the mask counts as the hit.
            if (Physics.Raycast(ray, out hit, distance, m_mask.value))
            {
                hitObj = true;
                OnHit(hit.collider, hit.point);
            }

            // 激光的距离等于目标距离或者最大射程
            if (Owner.ActiveFireEffects != null && m_index < Owner.ActiveFireEffects.Length)
            {
                // hit.distance is used only when the raycast succeeded. Otherwise the beam shows
                // full range.
                Owner.ActiveFireEffects[m_index].MaxDist = hitObj ? hit.distance : distance;
            }
        }

        // 子弹碰撞
        protected void OnHit(Collider col, Vector3 vPos)
        {
            // With a null collider no damage is sent, but the bullet still explodes at vPos.
            if (col != null)
            {
                ForeignPlayer foreignPlayer = col.GetComponentInParent<ForeignPlayer>();
                if (foreignPlayer != null)
                {
                    // 发送伤害协议
                    List<int> targetIds = new List<int>();
                    // Each hit reports exactly one target id.
                    targetIds.Add(foreignPlayer.Item.Id);

                    TryAttack.SendRequest_ClientBullet(NetGame.Instance, Owner.Owner.Item, (int)Owner.SlotType, false, targetIds);
                }
            }

            // The explosion happens on every hit, whether or not a foreign player was struck.
            Explosion(vPos);
        }
    }
}
