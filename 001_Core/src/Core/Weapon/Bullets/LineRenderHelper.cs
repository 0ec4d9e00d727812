/*
 * Draws straight aiming lines for a weapon. Each line renderer casts a ray from its own position
 * along the weapon's bullet spawn forward direction, out to the bullet's range, and its line is
 * stretched to the hit point or to full range.
 */
using UnityEngine;

namespace Core.Weapon.Bullets
{
    // 直线辅助线
    public class LineRenderHelper : BaseHelper
    {
        public LayerMask m_mask;

        public LineRenderer[] m_render;

        public override void Show(WeaponController weapon)
        {
            base.Show(weapon);

            // 激光距离
            int bulletId = StaticDb.Instance.weapon[weapon.Id].bullet_id.Value;
            StaticData.bullet bullet = StaticDb.Instance.bullet[bulletId];
            // Range is speed times life time, so speed 20 and life time 2 give 40 units.
            float distance = bullet.speed.Value * bullet.life_time.Value;

            foreach (var render in m_render)
            {
                // 射线检测距离
                RaycastHit hit;
                Ray ray = new Ray(render.transform.position, weapon.BulletSpawnPoint.forward);

                // 生成和目标连接的激光
                if (Physics.Raycast(ray, out hit, distance, m_mask))
                {
                    // Only point 1 moves, to -hit.distance on X, so the line length equals the
                    // distance to the obstacle.
                    render.SetPosition(1, new Vector3(-hit.distance, 0, 0));
                }
                else
                {
                    render.SetPosition(1, new Vector3(-distance, 0, 0));
                }
            }
        }
    }
}
