/*
 * A selector whose items are sprites: the selected index picks the sprite shown in image_selected,
 * both when the player steps through the list and when the value is loaded from settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SOptionsSelectorImages : SOptionsSelector
{
    [SerializeField]
    private Image image_selected;
	[SerializeField]
	private List<Sprite> list_items_sprites = new List<Sprite>();
	#region Properties

	protected override List<object> ListItems
	{
		get
		{
			// The sprites are boxed into list_objects once, on first access, and that copy sets
			// the count MoveIndex wraps on.
			if(list_objects==null)
			{
				list_objects = new List<object>();
				for(int i =0; i < list_items_sprites.Count; i++)
				{
					list_objects.Add(list_items_sprites[i]);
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
		if(image_selected!=null)
        image_selected.sprite = list_items_sprites[value];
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
		if(image_selected!=null)
        image_selected.sprite = list_items_sprites[value];
    }
}
