/*
 * Holds the volume and mute options and forwards each one to the audio in its setter straight
 * away, with no main menu or graphics flag check. SetAsDefault copies from the default asset
 * without applying, and SetGameAsOption pushes all four stored values.
 */
using UnityEngine;

[System.Serializable]
public class SSoundOptions : SBaseOptions
{
	[SerializeField] float sound_volume;
	[SerializeField] float music_volume;
	[SerializeField] float master_volume;
	[SerializeField] bool mute;

	public SSoundOptions ()
	{

	}
	public float SoundVolume
	{
		get{return sound_volume;}
		set
		{
			sound_volume = value;
			Singleton.Instance.AudioManager.SetSFXVolume (sound_volume);
		}
	}
	public float MusicVolume
	{
		get{return music_volume;}
		set
		{
			music_volume = value;
			Singleton.Instance.AudioManager.SetMusicVolume (music_volume);
		}
	}
	public float MasterVolume
	{
		get{return master_volume;}
		set
		{
			master_volume = value;
			Singleton.Instance.AudioManager.SetMasterVolume (master_volume);
		}
	}
	public bool Mute
	{
		get{return mute;}
		set
		{
			mute = value;
			// Mute is a sound engine state switched between On and Off, not a volume change.
			if (mute) 
			{
				AkSoundEngine.SetState ("Mute", "On");
			} 
			else 
			{
				AkSoundEngine.SetState ("Mute", "Off");
			}
		}
	}
	public override void SetGameAsOption ()
	{
		// While sound is muted for loading nothing is pushed, including the base call; the stored
		// values wait for a later call.
		if (Singleton.Instance.SoundIsMutedWhileLoading) 
		{
			return;
		}
		SoundVolume = sound_volume;
		MusicVolume = music_volume;
		MasterVolume = master_volume;
		Mute = mute;
		base.SetGameAsOption ();
	}
	public override void SetAsDefault ()
	{
		base.SetAsDefault ();
		SetAsDefault (Resources.Load<SSoundOptionsDefault>("DefaultOptions/DefaultSoundOptions").default_sound);
	}
	public override void SetAsDefault (SBaseOptions _options)
	{
		base.SetAsDefault (_options);
		SSoundOptions ssound_options = (SSoundOptions)_options;
		sound_volume = ssound_options.sound_volume;
		music_volume = ssound_options.music_volume;
		master_volume = ssound_options.master_volume;
		mute = ssound_options.mute;
	}
}
