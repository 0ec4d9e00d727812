using System;

namespace MMO.Client.Unity
{
    /// <summary>Собственно, один из местов соединения ядра и конкретной реализации. Через этот класс ядро может обратиться к некоторым вещам, специфичным для реализации среды (Например запуск сэмлов профилирования). In Unity3d: UnityEngine.Profiler </summary>
    public class ClientEnv
    {
        private Action<string> m_beginProfile;
        private Action m_endProfile;

        /// <summary>
        /// The instance is created lazily on first access.
        /// </summary>
        public static ClientEnv Instance
        {
            get 
            {
                if (s_Inst == null)
                    s_Inst = new ClientEnv();
                return s_Inst; 
            }
        }
        /// <summary>
        /// Protected so the only instance comes from Instance.
        /// </summary>
        protected ClientEnv() { }

        public void RegisterProfileCallbacks(Action<string> begin, Action end)
        {
            m_beginProfile = begin;
            m_endProfile = end;
        }

        /// <summary>
        /// Does nothing until callbacks are registered. Every Begin call should be paired with an
        /// EndProfileSample call.
        /// </summary>
        public void BeginProfileSample(string name)
        {
            if (m_beginProfile != null)
                m_beginProfile(name);
        }

        public void EndProfileSample()
        {
            if (m_endProfile != null)
                m_endProfile();
        }

        static ClientEnv s_Inst = null;
    }
}
