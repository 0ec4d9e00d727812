using System.IO;
using UnityEngine;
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
}
