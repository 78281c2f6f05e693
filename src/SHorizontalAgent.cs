/*
 * Agent kept on its current horizontal plane: the Position setter discards any height change, and
 * LookToVelocity flattens velocity before blending the rotation toward it.
 */
using UnityEngine;

public class SHorizontalAgent : SBaseAgent
{
    public override Vector3 Position
    {
        get
        {
            return transform.position;
        }
        set
        {
            var new_pos = value;
            new_pos.y = transform.position.y;
            transform.position = new_pos;
        }
    }



    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void LookToVelocity()
    {
        Vector3 orientation = ActualVelocity;
        orientation.y = 0;
        // Lerping by 5 times deltaTime closes a fixed fraction of the gap each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(orientation, Vector3.up), Time.deltaTime * 5); //Few magic numbers
    }
}
