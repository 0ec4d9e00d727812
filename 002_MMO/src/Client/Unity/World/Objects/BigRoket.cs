/*
 * Flies a rocket from its start point toward a synced target object and replaces it with an
 * explosion when it is disabled. OnStart records the start point. Enabling stamps the launch time,
 * and Update then interpolates over 10 seconds toward the target's x and z at a height that drops
 * as progress grows. Disabling spawns the effect for 10 seconds, hides the object and moves it
 * back to the start.
 */
using UnityEngine;

using MMO.Common.Mathv;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class BigRoket : SceneObjectWrapper
    {
        [SynchProperty]
        public SceneObjectWrapper targetObject;

        public Transform explosionEffect;

        Vector3 m_vStartPosition;
        float m_fLaunchTime;

        public override void OnStart()
        {
            m_vStartPosition = this.transform.position;
        }

        public void Update()
        {
            float progress = (Time.time - m_fLaunchTime) / 10f;
            // The height is start y times (1 + 5 × (1 − progress)): six times start y at launch
            // and exactly start y after 10 seconds.
            Vector3 targetPos = new Vector3(targetObject.transform.position.x, m_vStartPosition.y + m_vStartPosition.y * (1 -  progress) * 5, targetObject.transform.position.z);
            this.transform.position = Vector3.Lerp(m_vStartPosition, targetPos, progress);
        }

        protected override void OnEnabledChanged()
        {
            if (Enabled == false)
            { // Бабах
                Transform effect = MonoBehaviour.Instantiate(explosionEffect, this.transform.position, Quaternion.identity);
                MonoBehaviour.Destroy(effect.gameObject, 10);
                
                gameObject.SetActive(false);
                // Вернули на место.
                this.transform.position = m_vStartPosition;
            }
            else
            {
                gameObject.SetActive(true);
                m_fLaunchTime = Time.time;
            }
        }
    }
}
