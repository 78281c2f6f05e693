// Stand-in for UnityEngine.GUIUtility: ExitGUI aborts the current GUI pass by throwing, as Unity does.
namespace UnityEngine
{
    public class GUIUtility
    {
        public static void ExitGUI()
        {
            throw new ExitGUIException();
        }
    }
}
