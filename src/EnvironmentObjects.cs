/*
 * Pooled environment object whose IsFree and Restart overrides only forward to
 * BasicPooleableObject; number_of_pools isn't read here.
 */
using UnityEngine;

public class EnvironmentObjects : BasicPooleableObject
{
    public int number_of_pools = 100;

    public override bool IsFree
    {
        get
        {
            return base.IsFree;
        }

        set
        {
            base.IsFree = value;
        }
    }

    public override void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale)
    {
        base.Restart(_pos, _rot, _scale);

    }
}
