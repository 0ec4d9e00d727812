/*
 * Controls the emoji picker: a button toggles the dialog, and the button image's colour shows
 * open, closed or locked. Lock blocks opening for four seconds. Start hides the dialog and gives
 * each emoji item a reference back to it.
 */
namespace UI {
    #region Using Directives

    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    public class EmojiDlg : MonoBehaviour {
        public Transform m_content;
        public EmojiItemView m_emojiItemPref;
        public Transform m_dialogView;
        public Image m_btnImage;
        public Color m_openBtnColor;
        public Color m_closeBtnColor;
        public Color m_lockBtnColor;

        private bool m_lock = false;

        public void CloseDlg() {
            m_dialogView.gameObject.SetActive(false);
            m_btnImage.color = m_dialogView.gameObject.activeInHierarchy ? m_openBtnColor : m_closeBtnColor;
        }

        public void OnPressOpenDlg() {
            if (m_lock) {
                return;
            }

            // Toggles visibility, then reads the new state back to pick the button colour.
            m_dialogView.gameObject.SetActive(!m_dialogView.gameObject.activeInHierarchy);
            m_btnImage.color = m_dialogView.gameObject.activeInHierarchy ? m_openBtnColor : m_closeBtnColor;
        }

        public void Lock() {
            m_btnImage.color = m_lockBtnColor;
            m_lock = true;
            // UnLock is called by name after 4 seconds, so renaming that method stops the unlock.
            // Lock leaves an already open dialog open and only blocks OnPressOpenDlg.
            Invoke("UnLock", 4);
        }

        private void UnLock() {
            m_lock = false;
            m_btnImage.color = m_closeBtnColor;
        }

        private void Start() {
            m_dialogView.gameObject.SetActive(false);
            // Gives every emoji item a back reference, so items must exist in the dialog before
            // Start; the dialog is hidden by now, so inactive items are included.
            EmojiItemView[] views = m_dialogView.GetComponentsInChildren<EmojiItemView>(true);
            foreach (EmojiItemView emoji in views) {
                emoji.Owner = this;
            }
            m_btnImage.color = m_closeBtnColor;
        }
    }
}
