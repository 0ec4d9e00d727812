/*
 * Spawns a landing effect at the left or right leg each time the matching Walk_OnLegLanding method
 * is called, but only while the parent TankView's body renderer is visible to a camera. Each
 * effect instance is destroyed after one second. Start needs the parent to carry a TankView whose
 * m_body has a Renderer.
 */
using UnityEngine;

namespace LevelObjects.Visual
{
    public class RoboAnimationEffects : MonoBehaviour
    {

        public Transform m_legLandingEffectPref;
        public Transform m_Leg_R;
        public Transform m_Leg_L;

        private Renderer m_renderer;

        public void Start()
        {
            TankView parent = transform.parent.GetComponent<TankView>();
            m_renderer = parent.m_body.GetComponent<Renderer>();
        }

        public void Walk_OnLegLandingL()
        {
            if (m_renderer.isVisible)
            {
                Transform eff = Instantiate(m_legLandingEffectPref, m_Leg_L.position, Quaternion.identity);
                Destroy(eff.gameObject, 1f);
            }
        }

        public void Walk_OnLegLandingR()
        {
            if (m_renderer.isVisible)
            {
                Transform eff = Instantiate(m_legLandingEffectPref, m_Leg_R.position, Quaternion.identity);
                Destroy(eff.gameObject, 1f);
            }
        }
    }
}
