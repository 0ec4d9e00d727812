namespace UI {
    using MMO.Client.Unity;
    using MMO.Common.Operations;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// One emoji button of EmojiDlg. A tap sends the emoji to the server, then closes and locks
    /// the dialog.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class EmojiItemView : MonoBehaviour {
        /// <summary>
        /// Tag of the emoji in Factory.m_emoji.
        /// </summary>
        public string m_emoji;

        public EmojiDlg Owner { get; set; }

        private void Start() {
            GetComponent<Button>().onClick.AddListener(OnPress);
        }

        public void OnPress() {
            var handler = new ClientOperationHandler<Cl2Sv_SendEmojiMessage.Request, Cl2Sv_SendEmojiMessage.Response>();
            handler.Request.m_emoji = m_emoji;
            Core.Game.Instance.NetGame.RequestOperation(EType.Cl2Sv_SendEmojiMessage, handler, null);
            Owner.CloseDlg();
            Owner.Lock();
        }
    }
}
