// Stand-in for UnityEngine.Screen: a 1920x1080 full-screen window until SetResolution changes it;
// the display offers a few modes, smallest first as Unity lists them, its own 1920x1080 the last.
// Host.Reset goes back to that window.
namespace UnityEngine
{
    public sealed class Screen
    {
        private static int currentWidth = 1920;
        private static int currentHeight = 1080;
        private static bool isFullScreen = true;

        static Screen()
        {
            Host.Resetting += () => SetResolution(1920, 1080, true);
        }

        public static int width
        {
            get { return currentWidth; }
        }

        public static int height
        {
            get { return currentHeight; }
        }

        public static bool fullScreen
        {
            get { return isFullScreen; }
            set { isFullScreen = value; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[]
                {
                    new Resolution { width = 1280, height = 720 },
                    new Resolution { width = 1600, height = 900 },
                    new Resolution { width = 1920, height = 1080 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentWidth = width;
            currentHeight = height;
            isFullScreen = fullscreen;
        }
    }
}
