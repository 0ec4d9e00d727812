using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using EntryPoint;
using ExitGames.Client.Photon;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Common.NetData;
using Reseption;
using UnityEngine;
using Utils.Joystick;
using Xunit;

// The engine stand-in and the game keep static state (scene, Instance fields, PlayerPrefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts on an empty scene with its own PlayerPrefs file.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Host.Reset();
            Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "tankbattle-tests-prefs.json");
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>A test of the game client: the game's static state is cleared first, as on a fresh start.</summary>
    public abstract class GameTest : EngineTest
    {
        protected GameTest()
        {
            RcClient.Instance = null;
            // Game keeps its listeners and rules in a static instance and offers no reset.
            typeof(Game).GetField("s_game", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Factory.Instance.Cleanup();
            foreach (string stick in new[] { "move", "jump", "attack", "super_attack" })
                Joystick.SetValue(stick, Vector4.zero);
        }

        /// <summary>The first scene: AppEntry alone; the frames log in, load the world and enter it.</summary>
        protected static Player StartSession()
        {
            new GameObject("AppEntry").AddComponent<AppEntry>();
            Host.RunFrames(10);
            return Game.Instance.Rules.LocalPlayer;
        }

        /// <summary>A server event, as the game server's peer hands it to the game client (the last one built).</summary>
        protected static void Send(Data data)
        {
            NetGame.Instance.OnEvent(new EventData { Code = data.EventDataId, Parameters = data.To() });
        }

        protected static void Event(int objectId, int eventId = 0, Hashtable param = null)
        {
            Send(new SceneObjectEvent { m_objectId = objectId, m_eventId = eventId, m_params = param ?? new Hashtable() });
        }

        protected static ItemCustomProperties Custom(params object[] kv)
        {
            var p = new ItemCustomProperties();
            for (int i = 0; i < kv.Length; i += 2)
                p.m_values[(string)kv[i]] = kv[i + 1];
            return p;
        }

        protected static void Props(int itemId, params object[] kv)
        {
            Send(new ItemPropertiesChanged { m_itemId = itemId, m_newValues = Custom(kv) });
        }

        protected static bool On(Component c) => c.gameObject.activeSelf;
        protected static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    }
}
