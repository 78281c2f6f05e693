// Stand-in for UnityEngine.Screen: a 1920x1080 full-screen window until SetResolution changes it;
// the display offers that one mode. Host.Reset goes back to that window.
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
                Resolution mode = new Resolution();
                mode.width = 1920;
                mode.height = 1080;
                return new Resolution[] { mode };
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
