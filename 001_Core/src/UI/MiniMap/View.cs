using UnityEngine;

namespace UI.MiniMap
{
    /// <summary>
    /// Minimap panel. Team 2 plays from the far side with the camera turned 180 degrees, so its
    /// map image is turned the same way and "up" on the map stays "away from the camera".
    /// </summary>
    public class View : MonoBehaviour
    {
        public RectTransform m_map;

        public void SetTeam(int team)
        {
            m_map.localRotation = Quaternion.Euler(0, 0, team == 2 ? 180.0f : 0.0f);
        }
    }
}
