/*
 * Shows the air-drop animation when this scene object receives its ON_DROP event, and ignores
 * other event ids. The view is an instance of the m_dropViewPref prefab, and it is played from its
 * "airdrop" state.
 */
using System.Collections;

using UnityEngine;

using MMO.Common.Mathv;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class AirDropSpawn : SceneObjectWrapper
    {
        [SynchProperty]
        public float animationTime;

        public Animator m_dropViewPref;
        Animator m_dropView;
        
        public override void HandleEvent(int iEventId, Hashtable param)
        {
            if (iEventId == (int)MMO.Common.World.SceneObjectTypes.AirDropSpawn.Events.ON_DROP)
            {
                // Each event makes a new view instance; an earlier one is removed.
                if (m_dropView != null)
                    Destroy(m_dropView.gameObject);
                m_dropView = MonoBehaviour.Instantiate(m_dropViewPref);
                // The parent is set before the local values are reset, so the view sits at this
                // object's origin with the same rotation and unit scale.
                m_dropView.transform.parent = this.transform;
                m_dropView.transform.localPosition = Vector3.zero;
                m_dropView.transform.localRotation = Quaternion.identity;
                m_dropView.transform.localScale = Vector3.one;

                m_dropView.Play("airdrop");
            }
        }
    }
}
