/*
 * Base component for interactor effects. In Unity's Start it spawns the optional m_effect through
 * the Factory at its own position and rotation, then calls the OnStart hook that subclasses
 * override. ShieldInteractorView also moves a second effect onto the parent avatar's effect bone
 * and destroys it when the interactor goes away.
 */
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using Core;

namespace LevelObjects
{
    public class InteractorView : MonoBehaviour
    {
        [SerializeField]
        public Transform m_effect;
  
        public int InteractorId { get; set; }
        public int InstanceId { get; set; }

        void Start()
        {
            if (m_effect != null)
            {
                Factory.Instance.SpawnEffect(m_effect, this.transform.position, this.transform.rotation, 3f);
            }
            // Runs after the base effect spawn. Overrides should call base.OnStart.
            OnStart();
        }

        protected virtual void OnStart()
        {
        }
    }

    public class ShieldInteractorView : InteractorView
    {
        [SerializeField]
        public Transform m_effect2Bone;

        protected override void OnStart()
        {
            base.OnStart();

            if (m_effect2Bone != null)
            {
                var view = transform.parent.GetComponent<ItemView>();
                // Reparenting makes the effect follow the avatar's bone, but it is then no longer
                // a child of the interactor. That is why OnDestroy has to destroy it explicitly.
                m_effect2Bone.parent = view.View.m_effectBone;
                m_effect2Bone.localPosition = Vector3.zero;
            }
        }

        protected void OnDestroy()
        {
            if (m_effect2Bone != null)
                Destroy(m_effect2Bone.gameObject);
        }
    }
}
