/*
 * Bundles the sound, graphic and game option groups that SOptionsManager writes to disk.
 * Initialize must run before SetAsDefault or SetGameAsOptions, because those walk list_options.
 * That list is not serialised and is missing after loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class SOptionsData
{
	SSoundOptions default_sound_options;
	SGraphicOptions default_graphics_options;
	SGameOptions default_game_options;

	SSoundOptions sound_options = new SSoundOptions ();
	SGraphicOptions graphic_options = new SGraphicOptions();
	SGameOptions game_options = new SGameOptions();

	[NonSerialized] List <SBaseOptions> list_options = new List <SBaseOptions> ();
	public SOptionsData()
	{
	}
	public SSoundOptions SoundOptions
	{
		get{return sound_options;}
	}
	public SGraphicOptions GraphicOptions
	{
		get{return graphic_options;}
	}
	public SGameOptions GameOptions
	{
		get{return game_options;}
	}
	public void Initialize()
	{
		// The order is sound, graphic, game, so defaults and engine updates run in that order.
		list_options = new List<SBaseOptions> ();
		list_options.Add (sound_options);
		list_options.Add (graphic_options);
		list_options.Add (game_options);
	}
	public void SetGraphicsAsConfiguredQuality(QUALITY_SETTINGS _quality)
	{
		// Copies the preset's graphics asset over graphic_options without applying it; unlisted
		// presets change nothing.
		switch (_quality)
		{
			case QUALITY_SETTINGS.LOW:
			{
				graphic_options.SetAsDefault (Resources.Load<SGraphicOptionsDefault> ("DefaultOptions/DefaultGraphicOptions_LOW").default_graphic);
				break;
			}
			case QUALITY_SETTINGS.MEDIUM:
			{
				graphic_options.SetAsDefault (Resources.Load<SGraphicOptionsDefault> ("DefaultOptions/DefaultGraphicOptions_MEDIUM").default_graphic);
				break;
			}
			case QUALITY_SETTINGS.ULTRA:
			{
				graphic_options.SetAsDefault (Resources.Load<SGraphicOptionsDefault> ("DefaultOptions/DefaultGraphicOptions_ULTRA").default_graphic);
				break;
			}
			default:
			{
				break;
			}
		}
	}
	public void SetAsDefault()
	{
		for (int i = 0; i < list_options.Count; i++)
		{
			list_options[i].SetAsDefault();
		}
	}
	public void SetGameAsOptions()
	{
		for (int i = 0; i < list_options.Count; i++)
		{
			list_options[i].SetGameAsOption();
		}
	}
}
