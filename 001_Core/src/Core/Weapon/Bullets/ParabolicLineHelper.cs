/*
 * Draws an arc preview for a lobbed bullet. The launch angle comes from the "super_attack"
 * joystick value, and 30 points are sampled at 0.2 second steps. Each new segment is raycast
 * against the mask, and at the first hit the line is cut there and the explosion marker is placed
 * on the hit point.
 */
using UnityEngine;

namespace Core.Weapon.Bullets
{
    // 平抛子弹
    public class ParabolicLineHelper : BaseHelper
    {
        public LayerMask m_mask;

        public LineRenderer m_render;

        public Transform m_explosionRange;

        public override void Show(WeaponController weapon)
        {
            base.Show(weapon);

            StaticData.bullet bullet = StaticDb.Instance.bullet[weapon.WeaponRecord.bullet_id.Value];

            float x = Utils.Joystick.Joystick.GetValue("super_attack").z;

            // Lerp clamps x to 0..1, so x=0 aims at 85 degrees and x=1 at 45 degrees.
            float angle = Mathf.Lerp(Mathf.Deg2Rad * 85, Mathf.Deg2Rad * 45, x);
            float fV = bullet.speed.Value;
            int pointsCount = 30;
            m_render.positionCount = pointsCount;

            for (int i = 0; i < pointsCount; ++i)
            {
                float t = i * 0.2f;
                float rx = fV * t * (float)System.Math.Cos(angle);
                // With speed 10 at 45 degrees and t=1, rx≈7.07 and ry≈7.07−4.9=2.17.
                float ry = fV * t * (float)System.Math.Sin(angle) - 0.5f * 9.8f * t * t;

                Vector3 to = new Vector3(-rx, ry, 0);
                // The offset is built along negative X, rotated by the weapon's rotation and added
                // to this helper's position, giving a world point.
                to = transform.position + weapon.transform.rotation * to;

                // Segments are tested only from i=2 on, so the segment from point 0 to point 1 is
                // never raycast.
                if (i > 1)
                {
                    Vector3 from = m_render.GetPosition(i - 1);

                    // 射线检测距离
                    RaycastHit hit;
                    Ray ray = new Ray(from, to - from);
                    if (Physics.Raycast(ray, out hit, (to - from).magnitude, m_mask))
                    {
                        // The marker scale is a fifth of the radius, so radius 5 gives a scale of
                        // 1 on X and Z.
                        float s = bullet.explosion_radius.Value * 2 / 10f;
                        m_explosionRange.localScale = new Vector3(s, 1, s);
                        m_explosionRange.position = hit.point;

                        m_render.SetPosition(i, hit.point);
                        // Shrinking positionCount drops the later points, and break skips the
                        // SetPosition below.
                        m_render.positionCount = i + 1;
                        break;
                    }
                }

                m_render.SetPosition(i, to);
            }
        }
    }
}
