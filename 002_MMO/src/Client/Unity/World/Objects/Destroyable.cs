/*
 * Client view of a destructible scene object with synced hp, team, death flag and bounds. Each
 * change to hp triggers the damage reaction picked by m_eDamageAnimMode, which either sinks the
 * object or shows the frame indexed by hp, and it spawns a pooled damage effect when not
 * replicating. Event 0 kills the object. Disabling it puts a static replacement object in its
 * place, and a destroy effect is spawned.
 */
using System.Collections;

using UnityEngine;

using MMO.Common.Mathv;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class Destroyable : SceneObjectWrapper
    {
        [SynchProperty]
        public int hp;
        [SynchProperty]
        public int hpMax;
        [SynchProperty]
        public int teamId;
        [SynchProperty]
        public bool isDead;
        [SynchProperty]
        public Vec3 bound;

        public EDamageAnimMode m_eDamageAnimMode;

        public Transform m_damageEffect;
        public Transform m_destroyEffect;

        public Transform[] m_hpFrames;

        public Transform m_replaceObject;
        Transform m_replaceObjInstance;

        public override void HandleEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 0)
            {
                OnDeath();
            }
        }

        protected override void OnPropertyChanged(string strName)
        {
            // Every hp reaction, frames included, is skipped when no damage effect is assigned.
            if (m_damageEffect != null)
            {
                if (strName == "hp")
                {
                    // Each hp change lowers the object by another 1.3 units, so the sinking adds
                    // up over several hits.
                    if (m_eDamageAnimMode == EDamageAnimMode.UNDERGROUND) transform.position = transform.position - new UnityEngine.Vector3(0, 1.3f, 0);
                    if (m_eDamageAnimMode == EDamageAnimMode.FRAMES)
                    {
                        // hp is used directly as a frame index, so frames change only while 0 <=
                        // hp < m_hpFrames.Length; for example, hp 2 with four frames leaves only
                        // frame 2 active.
                        if (m_hpFrames.Length > hp && hp >= 0)
                        {
                            foreach (Transform fr in m_hpFrames) fr.gameObject.SetActive(false);
                            if (m_hpFrames[hp] != null) m_hpFrames[hp].gameObject.SetActive(true);
                        }
                    }

                    // Only the effect depends on replication; the frame or sinking change above is
                    // still applied.
                    if (!InReplication)
                    {
                        NetGame.Instance.PoolObjectsFactory.SpawnEffect(m_damageEffect, this.transform.position, this.transform.rotation, 4f);
                    }
                }
            }
        }

        protected override void OnEnabledChanged()
        {
            // Any earlier replacement is destroyed on every toggle, so at most one exists and
            // re-enabling removes it.
            if (m_replaceObjInstance != null) Destroy(m_replaceObjInstance.gameObject);
            if (Enabled == false)
            {
                if (m_replaceObject != null)
                {
                    m_replaceObjInstance = Instantiate(m_replaceObject, this.transform.position, this.transform.rotation);
                    m_replaceObjInstance.gameObject.isStatic = true;
                }
            }
        }

        private void OnDeath()
        {
            // The Enabled setter calls OnEnabledChanged only when the active flag really flips, so
            // a repeated death event does not add a second replacement.
            Enabled = false;

            if (!InReplication)
            {
                if (m_destroyEffect != null)
                {
                    NetGame.Instance.PoolObjectsFactory.SpawnEffect(m_destroyEffect, this.transform.position, this.transform.rotation, 4f);
                }
            }
        }
    }
}
