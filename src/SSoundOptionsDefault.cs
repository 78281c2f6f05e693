/*
 * Asset holding the sound options that SSoundOptions.SetAsDefault copies from.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu (fileName = "DefaultSoundOptions", menuName = "Solo/DefaultSoundOptions")]
public class SSoundOptionsDefault : SBaseGameData 
{
	public SSoundOptions default_sound;
}
