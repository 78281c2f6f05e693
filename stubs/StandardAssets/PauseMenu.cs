// Stand-in for the Standard Assets PauseMenu: only MenuOff. This stand-in never shows the menu
// (nothing here turns it on), so MenuOff has nothing to hide and does nothing.
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public void MenuOff()
    {
    }
}
