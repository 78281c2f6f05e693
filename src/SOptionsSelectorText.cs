/*
 * A selector whose items are text keys: the selected index picks a key from list_items_strings.
 * That key is looked up in the "ui" table of the text manager and shown in text_selected, both
 * when the player steps and when the value is loaded from settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SOptionsSelectorText : SOptionsSelector
{
    [SerializeField]
    private Text text_selected;
    [SerializeField]
	private List<string> list_items_strings = new List<string>();

	#region Properties

	protected override List<object> ListItems {
		get {
			// The keys are copied into list_objects once, on first access, and that copy sets the
			// count used for wrapping.
			if(list_objects==null)
			{
				list_objects = new List<object>();
				for(int i =0; i < list_items_strings.Count; i++)
				{
					list_objects.Add(list_items_strings[i]);
				}
			}
			return list_objects;
		}
	}

	#endregion

    public override void Start()
    {
        base.Start();
    }

    protected override void OnValueChangeFunction()
    {
        if(text_selected != null)
			text_selected.text = Singleton.Instance.TextManager.GetText("ui",list_items_strings[value]);
		base.OnValueChangeFunction();

    }

    public override void Over()
    {
        base.Over();
        if (text_option_name != null)
            text_option_name.color = color_block_linked.highlightedColor;
    }
    public override void OverOff()
    {
        base.OverOff();
        if (text_option_name != null)
            text_option_name.color = color_block_linked.normalColor;
    }
    protected override void SetUIAsValue()
    {
        base.SetUIAsValue();
		if(text_selected!=null)
        	text_selected.text = Singleton.Instance.TextManager.GetText("ui",list_items_strings[value]);
    }
}
