/*
 * Holds the graphics options and applies each one to camera effects, QualitySettings or Screen in
 * its setter. Every setter stores the value first and touches the engine only when
 * SOptionsManager.CanApplyGraphicOptions is true; several also stop in the main menu. Menu edits
 * therefore stay pending until SetGameAsOption reassigns every field through its property while
 * the flag is raised. SetAsDefault only copies fields from a default asset, and the quality preset
 * chooses which asset SOptionsData loads.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[System.Serializable]
public class SGraphicOptions : SBaseOptions 
{
	[SerializeField] QUALITY_SETTINGS quality_settings;
	[SerializeField] int clouds_quality;
	[SerializeField] float brightness;
	[SerializeField] bool bloom;
	[SerializeField] bool vignetting;
	[SerializeField] bool motion_blur;
	[SerializeField] int antialiasing_quality;
	[SerializeField] int texture_quality;
	[SerializeField] int shadows_quality;
	/// <summary>
	/// -1 means the last entry of ListValidResolutions; the setter and SetGameAsOption replace it
	/// with that entry's index.
	/// </summary>
	[SerializeField] int index_resolution = -1;
	[SerializeField] bool full_screen;
	[SerializeField] bool depth_of_field;
	[SerializeField] DISTANCE_CULLING_QUALITY distance_culling;

	public SGraphicOptions()
	{

	}
	/// <summary>
	/// Effects live on the gameplay camera in game and on the main menu camera transform in the
	/// menu.
	/// </summary>
	private Transform TranCameraToSet
	{
		get
		{
			if(!Singleton.Instance.IsInMainMenu)
			{
				return Singleton.Instance.CameraController.transform;
			}
			else
			{
				return SMainMenuSingleton.Instance.MainMenuCameraTransform;
			}
		}
	}

	public bool CloudsBool
	{
		get{return clouds_quality != 0;}
	}
	public int CloudsQuality
	{
		get{return clouds_quality;}
		set
		{
			clouds_quality = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			// Clouds are turned on only on the surface sea. Elsewhere, a nonzero value leaves the
			// current state unchanged.
			if (clouds_quality == 0)
			{
				TranCameraToSet.GetComponent<RaymarchedClouds> ().enabled = false;
			}
			else if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.SURFACE_SEA)
			{
				Singleton.Instance.CameraController.GetComponent<RaymarchedClouds>().enabled = true;
			}
		}
	}
	public float Brightness
	{
		get{return brightness;}
		set
		{
			brightness = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			// Gamma is written only when the camera has a GammaCorrectionEffect, so a missing
			// component is skipped rather than failing.
			if (TranCameraToSet.GetComponent<GammaCorrectionEffect> ())
			{
				TranCameraToSet.GetComponent<GammaCorrectionEffect> ().gamma = brightness;
			}
		}
	}
	public bool Bloom
	{
		get{return bloom;}
		set
		{
			bloom = value;
			// There is no main menu check here: TranCameraToSet picks the menu camera, so bloom
			// and vignetting apply in both places.
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			TranCameraToSet.GetComponent<UnityStandardAssets.ImageEffects.Bloom>().enabled = bloom;
		}
	}
	public bool Vignetting
	{
		get{return vignetting;}
		set
		{
			vignetting = value;
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			TranCameraToSet.GetComponent<Vignetting>().enabled = vignetting;
		}
	}
	public bool MotionBlur
	{
		get{return motion_blur;}
		set
		{
			motion_blur = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			Singleton.Instance.CameraController.GetComponent<AmplifyMotionEffect>().enabled = motion_blur;
		}
	}
	public int AntialiasingQuality
	{
		get{return antialiasing_quality;}
		set
		{
			antialiasing_quality = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			AntialiasingAsPostEffect aa = Singleton.Instance.CameraController.GetComponent<AntialiasingAsPostEffect>();
			// The post-effect component is on for any level above zero, and the switch then sets
			// the hardware sample count; for example, level 2 enables the component and sets 4
			// samples.
			if (antialiasing_quality > 0)
			{
				aa.enabled = true;
			}
			else
			{
				aa.enabled = false;
			}
			switch (antialiasing_quality)
			{
				case 0:
				{
					QualitySettings.antiAliasing = 0;
					break;
				}
				case 1:
				{
					QualitySettings.antiAliasing = 2;
					break;
				}
				case 2:
				{
					QualitySettings.antiAliasing = 4;
					break;
				}
				case 3:
				{
					QualitySettings.antiAliasing = 8;
					break;
				}
				case 4:
				{
					QualitySettings.antiAliasing = 16;
					// Only the top level also changes the post-effect mode; lower levels keep
					// whatever mode the component already has.
					aa.mode = AAMode.FXAA1PresetB;
					break;
				}
				default:
				{
					
					break;
				}
			}
		}
	}
	public int TextureQuality
	{
		get{return texture_quality;}
		set
		{
			texture_quality = value;
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			// masterTextureLimit drops that many top mip levels, so level 0 uses quarter-size
			// textures, 1 half-size and 2 full size; other values change nothing.
			switch (texture_quality)
			{
				case 0:
				{
					QualitySettings.masterTextureLimit = 2;
					break;
				}
				case 1:
				{
					QualitySettings.masterTextureLimit = 1;
					break;
				}
				case 2:
				{
					QualitySettings.masterTextureLimit = 0;
					break;
				}
			}
		}
	}
	public int ShadowsQuality
	{
		get
		{
			return shadows_quality;
		}
		set
		{
			shadows_quality = value;
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			// Level 0 disables shadows; levels 1 to 3 enable all shadows at low, medium and very
			// high resolution. Other values leave shadows as they are.
			switch (shadows_quality)
			{
				case 0:
					{
						QualitySettings.shadows = ShadowQuality.Disable;
						break;
					}
				case 1:
					{
						QualitySettings.shadows = ShadowQuality.All;
						QualitySettings.shadowResolution = ShadowResolution.Low;
						break;
					}
				case 2:
					{
						QualitySettings.shadows = ShadowQuality.All;
						QualitySettings.shadowResolution = ShadowResolution.Medium;
						break;
					}
				case 3:
					{
						QualitySettings.shadows = ShadowQuality.All;
						QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
						break;
					}
			}
		}
	}
	public int IndexResolution
	{
		get{return index_resolution;}
		set
		{
			index_resolution = value;
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			// -1 resolves to the last valid resolution and stores its index; for example, with
			// three entries it applies entry 2 and stores 2.
			if (index_resolution == -1)
			{
				Resolution r = Singleton.Instance.OptionsManager.ListValidResolutions [Singleton.Instance.OptionsManager.ListValidResolutions.Count - 1];
				Screen.SetResolution (r.width, r.height, full_screen);
				index_resolution = Singleton.Instance.OptionsManager.ListValidResolutions.Count - 1;
			}
			else if (value >= 0 && value < Singleton.Instance.OptionsManager.ListValidResolutions.Count)
			{
				index_resolution = value;
				Resolution r = Singleton.Instance.OptionsManager.ListValidResolutions [IndexResolution];
				Screen.SetResolution (r.width, r.height, full_screen);
			}
			else
			{
				// Out-of-range indices recurse once into the -1 branch, so a stale index of 7 with
				// three entries ends as 2.
				IndexResolution = -1;
			}
		}
	}
	/// <summary>
	/// Stores the last valid resolution's index in the field only, without changing the screen.
	/// </summary>
	private void SetValuMaxResolution()
	{
		Resolution resolution = Singleton.Instance.OptionsManager.ListValidResolutions [Singleton.Instance.OptionsManager.ListValidResolutions.Count - 1];
		this.index_resolution = Singleton.Instance.OptionsManager.ListValidResolutions.Count - 1;
	}
	public bool FullScreen
	{
		get{return full_screen;}
		set
		{
			full_screen = value;
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			full_screen = value;
			// Reuses the stored index, so IndexResolution must already hold a valid index;
			// SetGameAsOption resolves -1 before assigning this.
			Resolution r = Singleton.Instance.OptionsManager.ListValidResolutions [IndexResolution];
			Screen.SetResolution(r.width, r.height, full_screen);
		}
	}
	public bool DepthOfField
	{
		get{return depth_of_field;}
		set
		{
			depth_of_field = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			Singleton.Instance.CameraController.GetComponent<DepthOfFieldScatter>().enabled = depth_of_field;
		}
	}
	public DISTANCE_CULLING_QUALITY DistanceCulling
	{
		get{return distance_culling;}
		set
		{
			distance_culling = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			if (!Singleton.Instance.OptionsManager.CanApplyGraphicOptions)
			{
				return;
			}
			// A zero culling value is replaced by the one matching the current preset; for
			// example, MEDIUM quality gives MEDIUM culling. Other presets keep zero.
			if (distance_culling == 0 && quality_settings != 0)
			{
				switch (quality_settings)
				{
					case QUALITY_SETTINGS.LOW:
					{
						distance_culling = DISTANCE_CULLING_QUALITY.LOW;
						break;
					}
					case QUALITY_SETTINGS.MEDIUM:
					{
						distance_culling = DISTANCE_CULLING_QUALITY.MEDIUM;
						break;
					}
					case QUALITY_SETTINGS.ULTRA:
					{
						distance_culling = DISTANCE_CULLING_QUALITY.HIGH;
						break;
					}
				}
			}
			// The field now holds the replacement, so later reads and saves return the preset's
			// culling level, not zero.
			Singleton.Instance.CameraController.GetComponent<SCameraCullingDistance> ().SetDistanceCullingAsQuality (distance_culling);
		}
	}
	/// <summary>
	/// Stores the preset and has SOptionsManager copy that preset's asset into the graphic options
	/// held by SOptionsData, which overwrites every field including quality_settings. It then
	/// refreshes the open UI; nothing reaches the engine yet.
	/// </summary>
	public void SetQualitySettingsNoApply(QUALITY_SETTINGS _quality_settings)
	{
		this.quality_settings = _quality_settings;
		Singleton.Instance.OptionsManager.SetGraphicsAsConfiguredQuality (quality_settings);
	}
	private void SetQualitySettingsApplying()
	{
		// The enum's integer value is used as the Unity quality level index, so the enum order
		// must match the project's quality levels.
		QualitySettings.SetQualityLevel ((int)quality_settings, true);
	}
	public QUALITY_SETTINGS GetQualitySettings()
	{
		return quality_settings;
	}
	public override void SetGameAsOption ()
	{
		// The preset goes first because SetQualityLevel resets antialiasing, shadows and texture
		// limit, which the setters below then override.
		SetQualitySettingsApplying ();
		Brightness = brightness;
		Bloom = bloom;
		CloudsQuality = clouds_quality;
		Vignetting = vignetting;
		MotionBlur = motion_blur;
		AntialiasingQuality = antialiasing_quality;
		TextureQuality = texture_quality;
		ShadowsQuality = shadows_quality;
		// IndexResolution precedes FullScreen, which reads the list at the stored index; when the
		// flag is off the setter leaves -1, so the check below resolves it.
		IndexResolution = index_resolution;
		DepthOfField = depth_of_field;
		if (index_resolution == -1)
		{
			SetValuMaxResolution ();
		}
		FullScreen = full_screen;
		DistanceCulling = distance_culling;
		base.SetGameAsOption ();
	}
	public override void SetAsDefault ()
	{
		base.SetAsDefault ();
		SetAsDefault (Resources.Load<SGraphicOptionsDefault> ("DefaultOptions/DefaultGraphicOptions").default_graphic);
	}
	public override void SetAsDefault (SBaseOptions _options)
	{
		base.SetAsDefault (_options);
		// Throws InvalidCastException for another options type; every field is copied, including
		// quality_settings, without applying anything.
		SGraphicOptions sgraphic_options = (SGraphicOptions)_options;
		quality_settings = sgraphic_options.quality_settings;
		brightness = sgraphic_options.brightness;
		bloom = sgraphic_options.bloom;
		clouds_quality = sgraphic_options.clouds_quality;
		vignetting = sgraphic_options.vignetting;
		motion_blur = sgraphic_options.motion_blur;
		antialiasing_quality = sgraphic_options.antialiasing_quality;
		texture_quality = sgraphic_options.texture_quality;
		shadows_quality = sgraphic_options.shadows_quality;
		depth_of_field = sgraphic_options.depth_of_field;
		index_resolution = sgraphic_options.index_resolution;
		// Resolves -1 at copy time so the stored index points at a real entry before FullScreen or
		// a save uses it.
		if (index_resolution == -1)
		{
			SetValuMaxResolution ();
		}
		full_screen = sgraphic_options.full_screen;
		distance_culling = sgraphic_options.distance_culling;
	}
}
