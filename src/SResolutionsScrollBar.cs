/*
 * A scroll bar whose labels are the options manager's valid resolutions, each written as width, "
 * x ", height, such as "1920 x 1080".
 */
using UnityEngine;

public class SResolutionsScrollBar : SSimpleScrollBar
{
    public override void Start()
    {
        // The labels are filled first, so the step count that the base sets matches the resolution
        // list.
        Initialize();
        base.Start();
    }

    public override void Initialize()
    {
        if (is_initialized)
        {
            return;
        }
        list_string_items.Clear();
        System.Collections.Generic.List<Resolution> list_resolutions = Singleton.Instance.OptionsManager.ListValidResolutions;
        for (int i = 0; i < list_resolutions.Count; i++)
        {
            list_string_items.Add(list_resolutions[i].width.ToString() + " x " + list_resolutions[i].height.ToString());
        }
        base.Initialize();
    }

    public override void SetUIAsOptions()
    {
        if(!is_initialized)
        {
            Initialize();
        }
        base.SetUIAsOptions();
    }


}
