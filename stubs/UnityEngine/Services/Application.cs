// Stand-in for UnityEngine.Application: folders from environment variables, and a record of the calls
// that would leave the game (Quit, OpenURL, CaptureScreenshot); nothing is opened or captured.
// Host-facing members (not Unity's):
//   Application.HasQuit                 true once the game called Quit(); the loop ends on it
//   Application.OpenedURLs              every address passed to OpenURL, in order
//   Application.CapturedScreenshots     every file name passed to CaptureScreenshot, in order
// Host.Reset clears these.
// Settings: GAME_PERSISTENT_DATA_PATH (default ~/GameData/Persistent) and GAME_DATA_PATH (default
// ~/GameData/Data), read at each access.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool HasQuit;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static readonly List<string> CapturedScreenshots = new List<string>();

        private static ThreadPriority loadingPriority = ThreadPriority.BelowNormal;

        static Application()
        {
            Host.Resetting += () =>
            {
                HasQuit = false;
                OpenedURLs.Clear();
                CapturedScreenshots.Clear();
                loadingPriority = ThreadPriority.BelowNormal;
            };
        }

        // Created on first use, as Unity does.
        public static string persistentDataPath
        {
            get
            {
                string path = FromSetting("GAME_PERSISTENT_DATA_PATH", "Persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return FromSetting("GAME_DATA_PATH", "Data"); }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static ThreadPriority backgroundLoadingPriority
        {
            get { return loadingPriority; }
            set { loadingPriority = value; }
        }

        public static void Quit()
        {
            HasQuit = true;
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("Application.OpenURL " + url);
        }

        [Obsolete("Application.CaptureScreenshot is obsolete. Use ScreenCapture.CaptureScreenshot instead.")]
        public static void CaptureScreenshot(string filename)
        {
            CapturedScreenshots.Add(filename);
            Console.WriteLine("Application.CaptureScreenshot " + filename);
        }

        private static string FromSetting(string variable, string folder)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                path = Path.Combine(home, "GameData", folder);
            }
            return path.TrimEnd('/', '\\');
        }
    }
}
