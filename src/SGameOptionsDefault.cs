/*
 * Asset holding the game options that SGameOptions.SetAsDefault copies from.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu (fileName = "DefaultGameOptions", menuName = "Solo/DefaultGameOptions")]
public class SGameOptionsDefault : SBaseGameData
{
	public SGameOptions default_options;
}
