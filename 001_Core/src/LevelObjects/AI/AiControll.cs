using UnityEngine;

namespace LevelObjects.AI
{
    /// <summary>
    /// Client-side control of an AI avatar: while it has a target, the look requests that come
    /// from the server are left to it and not applied by the movement.
    /// </summary>
    public class AiControll : MonoBehaviour
    {
        public Transform m_target;

        public bool RequestLoock(Vector3 point)
        {
            return m_target != null;
        }
    }
}
