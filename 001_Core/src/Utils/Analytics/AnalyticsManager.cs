using System.Collections.Generic;
using MMO.Client.Unity.World.Rules;

namespace Utils.Analytics
{
    /// <summary>
    /// The game's analytics events, sent through the engine's analytics service. Each event also
    /// names the screen that was current when it happened.
    /// </summary>
    public class AnalyticsManager
    {
        public static AnalyticsManager Instance { get; } = new AnalyticsManager();

        public string CurrentScreen { get; private set; }

        public void SetCurrentScreen(string screenName, string screenClass)
        {
            CurrentScreen = screenName;
            Send("Screen", new Dictionary<string, object> { { "class", screenClass } });
        }

        public void OnDisconnectFromBattle(string server)
        {
            Send("DisconnectFromBattle", new Dictionary<string, object> { { "server", server } });
        }

        /// <summary>
        /// result is null when the local player was missing from the results.
        /// </summary>
        public void OnBattleEnd(PlayerInfo result, int maxPing, int avgPing)
        {
            var data = new Dictionary<string, object> { { "maxPing", maxPing }, { "avgPing", avgPing } };
            if (result != null)
            {
                data["kills"] = result.Kills;
                data["deads"] = result.Deads;
                data["golds"] = result.Golds;
            }
            Send("BattleEnd", data);
        }

        private void Send(string eventName, Dictionary<string, object> data)
        {
            data["screen"] = CurrentScreen;
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }
    }
}
