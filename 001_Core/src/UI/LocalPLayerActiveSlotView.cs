/*
 * Holds only an icon image reference for an active slot view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LocalPLayerActiveSlotView : MonoBehaviour
    {
        public Image m_icon;
    }
}
