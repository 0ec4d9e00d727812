/*
 * Puts the avatar that owns this interactor into a flying, parachuting state for as long as the
 * interactor object exists. On start it hangs a foot effect on each non-null foot bone of the
 * parent ItemView's model, then turns on fly mode, parachute mode and the fly animation. OnDestroy
 * turns all three off and removes the effects.
 */
using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using Core;

namespace LevelObjects
{
    public class InteractorJump : InteractorView
    {
        [SerializeField]
        public Transform m_footEffectPref;
        private List<Transform> m_effects = new List<Transform>();

        protected override void OnStart()
        {
            base.OnStart();
            // The interactor must be a direct child of an object carrying an ItemView with a built
            // View.
            ItemView itemView = transform.parent.GetComponent<ItemView>();    
            foreach(var bone in itemView.View.m_footBones)
            {
                if (bone == null)
                    continue;
                m_effects.Add(Instantiate(m_footEffectPref, bone, false));
            }
            itemView.MovementCtrl.FlyMode = true;
            itemView.MovementCtrl.SetParachuteMode(true);
            itemView.AnimController.SetFly(true);
        }

        /// <summary>
        /// Reverses every change made in OnStart, so the avatar returns to normal movement when the
        /// interactor is destroyed.
        /// </summary>
        void OnDestroy()
        {      
            ItemView itemView = transform.parent.GetComponent<ItemView>();
            itemView.MovementCtrl.FlyMode = false;
            itemView.MovementCtrl.SetParachuteMode(false);
            itemView.AnimController.SetFly(false);

            foreach (var eff in m_effects)
                Destroy(eff.gameObject);
        }
    }
}
