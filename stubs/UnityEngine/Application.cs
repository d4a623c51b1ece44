// Stand-in for UnityEngine.Application: data folder (settable), quit and URLs recorded on Engine.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set => s_DataPath = value;
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit() => Engine.QuitRequested = true;

        // No browser here: the address is written out.
        public static void OpenURL(string url) => System.Console.WriteLine("OpenURL " + url);
    }
}
