using Core;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Fits the game camera to the chosen render quality: the shadow projector is shown only
    /// from m_projectorMinQuality up.
    /// </summary>
    public class CameraQualityCheck : MonoBehaviour
    {
        public Transform m_projector;
        public int m_projectorMinQuality = 2;

        private void Start()
        {
            UpdateQuality();
        }

        public void UpdateQuality()
        {
            int quality = PlayerPrefs.GetInt(GameSettings.PlayerPrefs_RenderQuality, GameSettings.GetDefaultRenderQuality());
            m_projector.gameObject.SetActive(quality >= m_projectorMinQuality);
        }
    }
}
