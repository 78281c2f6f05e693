/*
 * Serializable settings for a transform chain from firstTransform to lastTransform, plus internal
 * angle, direction, chain length and rotation fields. It has no logic of its own.
 */
using UnityEngine;


[System.Serializable]
public class BendingSegment
{
    public Transform firstTransform;
    public Transform lastTransform;

    public float bendingMultiplier = 0.6F;
    public float maxAngleDifference = 30;
    public float thresholdAngleDifference;
    public float maxBendingAngle = 80;
    public float responsiveness = 5;

    internal float angleH;
    internal float angleV;
    internal Vector3 dirUp;

    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;
    internal int chainLength;
    internal Quaternion[] origRotations;
}
