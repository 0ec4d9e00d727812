/*
 * Holds the reticle transform, a shoot-delay image and scatter size limits (25 to 100 by default),
 * with no methods.
 */
using UnityEngine;
using UI;
using Core;
using Core.Weapon;

namespace UI.Battle
{
    public class Reticle : MonoBehaviour
    {
        public RectTransform m_reticle;

        public UnityEngine.UI.Image m_shootDelay;

        public float m_minScaterSize = 25;
        public float m_maxScaterSize = 100;

        private float m_currScater;

    }
}
