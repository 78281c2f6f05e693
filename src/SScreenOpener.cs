/*
 * A menu button that opens its target screen, passes its own screen along, and then closes its own
 * screen. At start its child label is lowercased and any '#' is removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SScreenOpener : SBaseMenuItem 
{
    [SerializeField]
    private SUIScreen screen_to_open;
    #region Properties

    public SUIScreen ScreenToOpen
    {
        get { return screen_to_open; }
    }

    #endregion
    public override void Start()
    {
        Text text_button = GetComponentInChildren<Text>();
        if (text_button != null)
        {
            text_button.text = text_button.text.ToLower();
            text_button.text = text_button.text.Replace("#", string.Empty);
        }
        base.Start();
    }

    public override void Click()
    {
        base.Click();
        if(ScreenToOpen != null)
        {
            ScreenToOpen.OpenScreen(linked_own_screen);
            linked_own_screen.CloseScreen(false);

        }
    }

}
