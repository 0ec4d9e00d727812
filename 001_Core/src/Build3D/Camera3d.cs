using UnityEngine;

namespace Build3D
{
    /// <summary>
    /// Camera mode of the avatar it sits on: the first-person view or the view from above.
    /// </summary>
    public class Camera3d : MonoBehaviour
    {
        public bool m_firstPersonMode = false;

        public bool FirstPersonMode
        {
            get { return m_firstPersonMode; }
        }
    }
}
