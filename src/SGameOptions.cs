/*
 * Holds the gameplay options and pushes each one into the running game through its property
 * setter. Each setter writes the field first and then applies it; some apply only outside the main
 * menu. SetGameAsOption reassigns every field through its property to reapply stored values.
 * SetAsDefault copies fields from a default asset without applying them, so callers follow it with
 * SetGameAsOption.
 */
using UnityEngine;

[System.Serializable]
public class SGameOptions : SBaseOptions
{
	[SerializeField] bool invert_axis_Y;
	[SerializeField] float general_sensitivity = 1.15f;
	[SerializeField] float aim_sensitivity = 1;
	[SerializeField] float polaroid_sensitivity = 1;
	[SerializeField] bool camera_asistance;
	[SerializeField] LANGUAGES language;
	public SGameOptions()
	{

	}
	public bool InvertAxisY
	{
		get{ return invert_axis_Y; }
		set
		{
			invert_axis_Y = value;
			// In the main menu the value is only stored; it reaches the camera on a later
			// SetGameAsOption outside the menu.
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
			Singleton.Instance.CameraController.Inverted = invert_axis_Y;
		}
	}
	public float GeneralSensitivity
	{
		get{ return general_sensitivity; }
		set
		{
			general_sensitivity = value;
			// The character and boat orbit targets get the same mapping of the sensitivity, so
			// both turn at matching speeds.
			if (Singleton.Instance.CameraController != null)
			{
				Singleton.Instance.CameraController.CharacterTarget.OrbitSpeed = TGScriptUtils.LinearFormula (0.5f, 50, 2.5f, 200, general_sensitivity);
				Singleton.Instance.BoatManager.GetComponent<SCameraTarget> ().OrbitSpeed = TGScriptUtils.LinearFormula (0.5f, 50, 2.5f, 200, general_sensitivity);
			}
		}
	}
	public float AimSensitivity
	{
		get{return aim_sensitivity;}
		set
		{
			aim_sensitivity = value;
		}
	}
	public float PolaroidSensitivity
	{
		get{return polaroid_sensitivity;}
		set
		{
			polaroid_sensitivity = value;
		}
	}
	public bool CameraAsistance
	{
		get { return camera_asistance; }
		set
		{
			camera_asistance = value;
			if (Singleton.Instance.IsInMainMenu)
			{
				return;
			}
		}
	}
	public LANGUAGES Language
	{
		get{return language;}
		set
		{
			language = value;
			Singleton.Instance.TextManager.ChangeLanguague(language);
		}
	}
	public override void SetGameAsOption ()
	{
		InvertAxisY = invert_axis_Y;
		GeneralSensitivity = general_sensitivity;
		AimSensitivity = aim_sensitivity;
		PolaroidSensitivity = polaroid_sensitivity;
		CameraAsistance = camera_asistance;
		Language = language;
		base.SetGameAsOption ();
	}
	public override void SetAsDefault ()
	{
		base.SetAsDefault ();
		SetAsDefault (Resources.Load<SGameOptionsDefault>("DefaultOptions/DefaultGameOptions").default_options);
	}
	public override void SetAsDefault (SBaseOptions _options)
	{
		base.SetAsDefault (_options);
		// Throws InvalidCastException if given another options type; fields are copied raw, with
		// no setter side effects.
		SGameOptions sgame_options = (SGameOptions)_options;
		invert_axis_Y = sgame_options.invert_axis_Y;
		general_sensitivity = sgame_options.general_sensitivity;
		camera_asistance = sgame_options.camera_asistance;
		aim_sensitivity = sgame_options.aim_sensitivity;
		polaroid_sensitivity = sgame_options.polaroid_sensitivity;
		language = sgame_options.language;
	}
}
