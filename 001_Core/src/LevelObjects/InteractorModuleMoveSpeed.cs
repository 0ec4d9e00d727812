/*
 * Hangs a foot effect on each non-null foot bone of the parent avatar while the interactor exists,
 * and destroys those effects when it is destroyed. Unlike the jump interactor, it changes no
 * movement or animation state.
 */
using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using Core;

namespace LevelObjects
{
    public class InteractorModuleMoveSpeed : InteractorView
    {
        [SerializeField]
        public Transform m_footEffectPref;
        private List<Transform> m_effects = new List<Transform>();

        /// <summary>
        /// The parent must carry an ItemView whose View is already built.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            ItemView itemView = transform.parent.GetComponent<ItemView>();
            foreach (var bone in itemView.View.m_footBones)
            {
                if (bone == null)
                    continue;
                m_effects.Add(Instantiate(m_footEffectPref, bone, false));
            }      
        }

        void OnDestroy()
        {
            foreach (var eff in m_effects)
                Destroy(eff.gameObject);
        }
    }
}
