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
                int[,] sizes = { { 1280, 720 }, { 1600, 900 }, { 1920, 1080 } };
                Resolution[] modes = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < modes.Length; i++)
                {
                    modes[i].width = sizes[i, 0];
                    modes[i].height = sizes[i, 1];
                }
                return modes;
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
