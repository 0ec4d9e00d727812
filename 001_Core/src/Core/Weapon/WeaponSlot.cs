/*
 * Tags a mount on a character with a slot type and a flag for whether it shows a weapon model, and
 * parents weapon views onto its attach points.
 */
using StaticData;
using UnityEngine;

namespace Core.Weapon
{
    public class WeaponSlot : MonoBehaviour
    {
        public EWeaponSlotType m_type;
        public bool m_visual;
        public Transform[] m_attachPoints;

        public EWeaponSlotType Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// An index outside m_attachPoints, such as -1, parents the view to the slot itself; in
        /// either case its local pose is reset.
        /// </summary>
        public void Attach(Transform view, int index)
        {
            if (index >= 0 && index < m_attachPoints.Length)
            {
                view.SetParent(m_attachPoints[index], false);
            }
            else
            {
                view.SetParent(this.transform, false);
            }

            view.localPosition = Vector3.zero;
            view.localRotation = Quaternion.identity;
        }
    }
}
