/*
 * Agent that, after the base behaviours, also seeks transform_stay_close with a slowing radius of
 * 2. While IsFlowing is set, it then sinks fall_distance_flowing units per second after the
 * steering move.
 */
using UnityEngine;

public class SSeagullSteer : SBaseAgent
{
    [SerializeField]
    private Transform transform_stay_close;
    [SerializeField]
    private bool is_flowing;

    [SerializeField]
    private float fall_distance_flowing = 1;

    public bool IsFlowing
    {
        get
        {
            return is_flowing;
        }

        set
        {
            is_flowing = value;
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void UpdateSteer()
    {
        base.UpdateSteer();
        if (transform_stay_close != null)
        {
            base_steer.Seek(transform_stay_close.position, 2);
        }
    }

    public override void PostUpdateSteer()
    {
        base.PostUpdateSteer();

        if (IsFlowing)
        {
            // Translate without a Space argument moves along the agent's local down axis.
            transform.Translate(Vector3.down * fall_distance_flowing * Time.deltaTime);
        }
    }
}
