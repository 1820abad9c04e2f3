// Stand-in for Unity's Application: the persistent data folder comes from the PERSISTENT_DATA_PATH setting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>This is the player, not the editor.</summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// Always reports a local-network connection here, where Unity reports the device's actual
        /// connection, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, where Unity hands it to the browser or other system
            // handler.
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }
}
