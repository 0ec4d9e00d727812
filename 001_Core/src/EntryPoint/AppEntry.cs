using Core;
using ExitGames.Client.Photon;
using MMO.Client.Unity.LocalGame;
using Reseption;
using UnityEngine;

namespace EntryPoint
{
    /// <summary>
    /// The start: the class of the first scene, here in its offline form. The reception client
    /// logs in on the local reception server; then the battle world is loaded, whose
    /// EnterToWorldListener has Game enter the world on the local game server. Every frame it
    /// drives the reception and the game clients.
    /// </summary>
    public class AppEntry : MonoBehaviour
    {
        /// <summary>
        /// Scenes are not kept: the battle world is a prefab in Resources.
        /// </summary>
        public const string BattleWorld = "Battle";

        public AudioSource m_music;

        private bool m_worldLoaded = false;

        public static AppEntry Instance { get; private set; }

        /// <summary>
        /// The menu music; the battle turns it off.
        /// </summary>
        public bool EnableSound
        {
            get { return m_music != null && m_music.isPlaying; }
            set
            {
                if (m_music == null)
                    return;
                if (value)
                    m_music.Play();
                else
                    m_music.Stop();
            }
        }

        public static void DestroyGameObject(GameObject go, float t)
        {
            Destroy(go, t);
        }

        private void Awake()
        {
            Instance = this;
            var rc = RcClient.Instance.Rc;
            rc.Init(new PeerLocalServer(rc, ConnectionProtocol.Udp, true));
        }

        private void Update()
        {
            RcClient.Instance.OnUpdate();

            if (!m_worldLoaded && RcClient.Instance.Rc.Token != null)
            {
                m_worldLoaded = true;
                Debug.Log("Logged in as account " + RcClient.Instance.Rc.AccountId + ", loading the world.");
                Instantiate(Resources.Load<GameObject>(BattleWorld));
            }

            if (Game.Instance.NetGame != null)
                Game.Instance.NetGame.Update();
        }
    }
}
