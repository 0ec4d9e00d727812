// Stand-in for the Unity engine (UnityEngine): Application - scenes are not written, LoadLevel logs and keeps the name.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; private set; } = "";
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name)
        {
            Debug.Log("Application.LoadLevel: " + name);
            loadedLevelName = name;
        }
    }
}
