/*
 * Turns object_affected by a fixed number of degrees about the world up axis each time the puzzle
 * fires: positive when clockwise is set, negative otherwise. DoPuzzleBehaviour records the start
 * and target rotations only when no rotation is under way. Update then blends between them while
 * doing_logic holds and snaps to the target once within 0.1 degrees.
 */
using UnityEngine;

public class SPuzzleRotate : SBasicPuzzleMechanic {

    [SerializeField]
    private float degrees = 45f;

    [SerializeField]
    private bool clockwise = true;

    private float move_amount = 0.1f;

    Quaternion my_rot;
    Quaternion desired_rot;

    private float movement_total;

	// Use this for initialization
	public override void Start () {
        base.Start();

    }
	
	// Update is called once per frame
	public override void Update () {
        base.Update();

        if (doing_logic)
        {
            DoRotation();
            AddRotation();
        }
    }

    public override void DoPuzzleBehaviour()
    {
        if (!doing_logic)
        {
            movement_total = 0;
            base.DoPuzzleBehaviour();

            my_rot = object_affected.transform.rotation;

            if (clockwise)
            {
                desired_rot = Quaternion.AngleAxis(degrees, Vector3.up) * my_rot;
            }
            else
            {
                desired_rot = Quaternion.AngleAxis(-degrees, Vector3.up) * my_rot;
            }
        }
    }

    private void AddRotation()
    {
        // At speed 1 the blend factor rises by 0.1 per second, so a full turn takes 10 seconds.
        movement_total += move_amount * Time.deltaTime * speed;
    }

    public override void OnFinishedBehaviour()
    {
        base.OnFinishedBehaviour();
    }

    private void DoRotation()
    {
        object_affected.transform.rotation = Quaternion.Lerp(my_rot, desired_rot, movement_total);

        if (degrees - Quaternion.Angle(object_affected.transform.rotation, my_rot) < 0.1f)
        {
            object_affected.transform.rotation = desired_rot;
            OnFinishedBehaviour();
        }

    }

    
}
