/*
 * A compound bullet. On start it gives each child bullet the same owner and attack power and moves
 * the child to this bullet's parent. If the child has a spawn transform, it takes that position
 * and rotation. The bullet then destroys itself.
 */
using UnityEngine;
using System;

namespace Core.Weapon.Bullets
{
    // 调用子弹数组
    public class SimpleBulletsArray : BaseBullet
    {
        [Serializable]
        public class BulletSpawnInfo
        {
            public BaseBullet m_bullet;
            public Transform m_spawn;
        }

        public BulletSpawnInfo[] m_bullets;

        public override void OnStart()
        {
            base.OnStart();

            // 调用子弹，设置父物体，设置位置、角度
            foreach (var info in m_bullets)
            {
                info.m_bullet.Init(Owner, AttackPower);
                // The child is reparented before Destroy, so it is not removed together with this
                // object.
                info.m_bullet.transform.parent = transform.parent;
                // Without a spawn transform the child keeps its current placement.
                if (info.m_spawn != null)
                {
                    info.m_bullet.transform.position = info.m_spawn.position;
                    info.m_bullet.transform.rotation = info.m_spawn.rotation;
                }
            }

            // 子弹生成后删除自己
            GameObject.Destroy(this.gameObject);
        }
    }
}
