/*
 * Asset holding a graphics option set; SGraphicOptions and SOptionsData copy from it.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu (fileName = "DefaultGraphicOptions", menuName = "Solo/DefaultGraphicOptions")]
public class SGraphicOptionsDefault : SBaseGameData
{
	public SGraphicOptions default_graphic;
}
