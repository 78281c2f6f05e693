// Stand-in for UnityEngine.Cursor: keeps visibility and lock mode (back to visible, unlocked on Host.Reset).
namespace UnityEngine
{
    public class Cursor
    {
        private static bool isVisible = true;
        private static CursorLockMode mode = CursorLockMode.None;

        static Cursor()
        {
            Host.Resetting += () =>
            {
                isVisible = true;
                mode = CursorLockMode.None;
            };
        }

        public static bool visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public static CursorLockMode lockState
        {
            get { return mode; }
            set { mode = value; }
        }
    }
}
