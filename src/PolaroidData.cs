/*
 * Serializable record that pairs encoded photo bytes with a polaroid mission container.
 */
using UnityEngine;

[System.Serializable]
public class PolaroidData
{
    public byte[] img_byte_array;
    public PolaroidShotMissionContainer polaroid_mission_container;

    public PolaroidData(PolaroidShotMissionContainer _pc, byte[] _img)
    {
        polaroid_mission_container = _pc;
        img_byte_array = _img;
    }

}
