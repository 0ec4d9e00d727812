/*
 * Places avatars on an end-of-match stage. Winners fill positions from the start of m_positions,
 * and losers fill from a second starting index. Each avatar's object and view are moved onto its
 * pivot. The avatar is then frozen in a grounded, still pose, its weapons stop firing and are
 * disabled, and it is shown dead or alive from the result.
 */
using Core;
using Core.Weapon;
using MMO.Client.Unity;
using MMO.Common;
using UnityEngine;

namespace LevelObjects
{
    public class FinalPos:MonoBehaviour
    {
        public Transform[]   m_positions;
        public Camera        m_camera;
        
        private int          m_indexTeamWinner;
        private int          m_indexTeamLoosers;
        private bool         m_useTeams = true;
        /// <summary>
        /// Losers start at position 5 until SetTeamMove sets the start to half of m_positions; for
        /// example, 10 positions gives 5, and 11 also gives 5.
        /// </summary>
        private int          m_startTeamLoosersIndex = 5;

        public void         SetTeamMove(bool useTeams)
        {
            m_useTeams = useTeams;
            m_startTeamLoosersIndex = m_positions.Length / 2;
        }
        
        private Transform   GetPivot( int index )
        {
            // Indexes outside m_positions fall back to this object's own transform, so surplus
            // avatars stack on it.
            if (index < 0 || index >= m_positions.Length)
            {
                return transform;
            }
            return m_positions[index];
        }
        
        public void         Add(int avatarId, bool winner)
        {
            Transform trIns = transform;
            if (winner)
            {
                // Both counters grow on every call and are not reset anywhere in this class, so
                // call order decides each avatar's slot.
                trIns = GetPivot(m_indexTeamWinner);
                m_indexTeamWinner++;
            }
            else
            {
                trIns = GetPivot(m_startTeamLoosersIndex + m_indexTeamLoosers);
                m_indexTeamLoosers++;
            }

            MMO.Client.Unity.Item pItem = null;
            if (Game.Instance.NetGame.TryGetItem(EItemType.Avatar, avatarId, out pItem))
            {
                ItemUserData pData = pItem.UserData as ItemUserData;
                if (pData.m_unityObject != null)
                {
                    pData.m_unityObject.parent = trIns;
                    pData.m_unityObject.localPosition = Vector3.zero;
                    pData.m_unityObject.localRotation = Quaternion.identity;
                    pItem.UserData = null;
                    ItemView itemView = pData.m_unityObject.GetComponent<ItemView>();
                    if(itemView != null)
                    {
                        itemView.OnEndGame();
                        itemView.View.transform.parent = trIns;
                        itemView.View.transform.localPosition = Vector3.zero;
                        itemView.View.transform.localRotation = Quaternion.identity;
                        itemView.AnimController.SetGrounded(true);
                        itemView.AnimController.SetFly(false);
                        itemView.AnimController.UpdateSpeed(0.0f);
                        itemView.AnimController.SetReload(false);
                        // Without teams, the avatar is shown dead only when more than five winners
                        // have been placed so far. A winner increments the counter first, so the
                        // sixth winner sees 6 and is shown dead.
                        if (m_useTeams)
                            itemView.AnimController.SetDead(!winner);
                        else
                            itemView.AnimController.SetDead(m_indexTeamWinner > 5); // 5 кол-во игроков в команде
                        foreach (WeaponController controller in itemView.WeaponControllers)
                        {
                            if (controller == null)
                            {
                                continue;
                            }
                            controller.EndFire(false);
                            controller.enabled = false;
                        }
                    }
                }

            }
        }
    }
}
