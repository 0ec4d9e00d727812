/*
 * Toggles the camera on this object between the normal game view and a wider tactical view. Each
 * SwitchMode call flips m_gameMode and then applies that mode's orthographic size and clip planes.
 * Leaving game mode also hides the CameraQualityCheck projector.
 */
using UnityEngine;

namespace LevelObjects
{
    public class TacticsCameraSwitcher : MonoBehaviour
    {
        public bool m_gameMode = true;

        public void SwitchMode()
        {
            m_gameMode = !m_gameMode;

            Camera cam = GetComponent<Camera>();

            if (m_gameMode)
            {
                CameraQualityCheck cameraQualityCheck = cam.GetComponent<CameraQualityCheck>();

                cameraQualityCheck.UpdateQuality();

                cam.orthographicSize = 31.0f;

                cam.nearClipPlane = -5f;
                cam.farClipPlane = 75f;
            }
            else
            {
                CameraQualityCheck cameraQualityCheck = cam.GetComponent<CameraQualityCheck>();

                cameraQualityCheck.m_projector.gameObject.SetActive(false);

                cam.orthographicSize = 38;
                cam.farClipPlane = 75;
            }

        }
    }
}
