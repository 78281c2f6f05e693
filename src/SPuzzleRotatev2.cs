/*
 * Rotates object_affected about the world up axis in steps, each started by DoPuzzleBehaviour and
 * blended in Update until the blend factor reaches 1. In SIMPLE_ADD_DEGREES mode each step turns
 * by the next entry of degrees_list, or by 45 degrees when the list is empty. In FIXED_ROTATION
 * mode each step turns to the next absolute rotation in rotation_list. list_counter tracks the
 * next entry, and with roundtrip set the sequence runs forward then backward instead of starting
 * over. Turn speed is scaled by each list step's angle, so those steps turn at a steady rate.
 */
using UnityEngine;
using System.Collections.Generic;

public class SPuzzleRotatev2 : SBasicPuzzleMechanic {

    public enum ROTATIONTYPE { SIMPLE_ADD_DEGREES, FIXED_ROTATION }

    private float degrees = 45f;

    [SerializeField]
    private bool clockwise = true;

    public ROTATIONTYPE rotation_type;

    [SerializeField]
    List<Quaternion> rotation_list = new List<Quaternion>();

    [SerializeField]
    List<float> degrees_list = new List<float>();

    private Quaternion my_rot;
    private Quaternion desired_rot;

    private float turn_speed;

    private bool returning = false;
    /// <summary>
    /// Blend factor from the start rotation to the target, from 0 to 1; the step ends when it
    /// reaches 1.
    /// </summary>
    private float movement_total;
    private int list_counter;

    [SerializeField]
    [Tooltip("If false, when the end is reached it will start at the beginning.")]
    private bool roundtrip = false;

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // For FIXED_ROTATION the first step goes to rotation_list[1], while index 0 is the pose
        // ReturnToOriginalRotation restores.
        switch (rotation_type)
        {
            case ROTATIONTYPE.SIMPLE_ADD_DEGREES:
                list_counter = 0;
                break;
            case ROTATIONTYPE.FIXED_ROTATION:
                list_counter = 1;
                break;
        }
    }

    public override void Update()
    {
        base.Update();

        if (doing_logic)
        {
            DoRotation();
            AddRotation();
        }
    }

    float time_temp;

    public override void DoPuzzleBehaviour()
    {
        time_temp = 0;
        // Calls while a step is running are ignored.
        if (!doing_logic)
        {
            movement_total = 0;
            base.DoPuzzleBehaviour();

            switch (rotation_type)
            {
                case ROTATIONTYPE.SIMPLE_ADD_DEGREES:

                    if (degrees_list.Count == 0)
                    {
                        // With no list, the step lasts 100 / speed seconds: speed 25 turns the 45
                        // degrees in 4 seconds.
                        turn_speed = speed;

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
                    else
                    {
                        my_rot = object_affected.transform.rotation;

                        if (list_counter < degrees_list.Count) { degrees = degrees_list[list_counter]; }
                        else
                        {
                            // Past the end of the list, the step turns back by the negated sum of
                            // all entries, returning to the starting heading; entries 90 and 45
                            // give a step of -135. list_counter -1 becomes 0 after the increment
                            // below, restarting the list.
                            degrees = 0f;

                            foreach (float deg in degrees_list)
                            {
                                degrees += -deg;
                            }

                            list_counter = -1;
                        }

                        // This turns at 360 * speed / 100 degrees per second whatever the step
                        // size: speed 10 turns 90 degrees in 2.5 seconds.
                        turn_speed = speed / (Mathf.Abs(degrees) / 360f);

                        if (clockwise)
                        {
                            desired_rot = Quaternion.AngleAxis(degrees, Vector3.up) * my_rot;
                        }
                        else
                        {
                            desired_rot = Quaternion.AngleAxis(-degrees, Vector3.up) * my_rot;
                        }
                    }


                    // With roundtrip and entries a and b, the steps run a, b, then b and a with
                    // the direction flipped, then a, b again. Each end flips clockwise, so the
                    // reversed entries undo the forward ones.
                    if (returning)
                    {
                        if (list_counter <= 0 && roundtrip)
                        {
                            list_counter = 0;

                            returning = false;
                            clockwise = !clockwise;

                        }
                        else {
                            list_counter--;
                        }

                    }
                    else {

                        list_counter++;
                    }


                    if (roundtrip)
                    {
                        if (list_counter > degrees_list.Count - 1)
                        {
                            returning = true;
                            list_counter--;
                            clockwise = !clockwise;
                        }
                    }

                    break;
                case ROTATIONTYPE.FIXED_ROTATION:


                    my_rot = object_affected.transform.rotation;
                    // Targets the list entry as an absolute rotation and scales speed by the angle
                    // to it, giving the same steady rate as the list case.
                    desired_rot = rotation_list[list_counter];

                    float temp_angle = Quaternion.Angle(rotation_list[list_counter], my_rot);

                    turn_speed = speed / (temp_angle / 360);

                    // With three entries and roundtrip the targets run 1, 2, 1, 0, 1, and so on;
                    // without roundtrip they cycle 1, 2, 0, 1.
                    if (returning)
                    {
                        if (list_counter <= 0 && roundtrip)
                        {
                            list_counter++;
                            returning = false;
                        }
                        else {
                            list_counter--;
                        }
                    }
                    else {

                        if (list_counter >= rotation_list.Count - 1 && !roundtrip)
                        {
                            list_counter = 0;
                        }
                        else {
                            list_counter++;
                        }

                    }

                    if (list_counter >= rotation_list.Count)
                    {
                        if (roundtrip)
                        {
                            returning = true;
                            // Having run one past the end, the counter steps back two to the entry
                            // before the last, which was just targeted.
                            list_counter -= 2;
                        }
                        else {
                            list_counter = 0;
                        }


                    }


                    break;
            }



        }
    }

    private void AddRotation()
    {
        movement_total += Time.deltaTime * (turn_speed / 100);
        time_temp += Time.deltaTime;
    }

    public override void OnFinishedBehaviour()
    {
        base.OnFinishedBehaviour();
    }

    private void DoRotation()
    {

        object_affected.transform.rotation = Quaternion.Lerp(my_rot, desired_rot, movement_total);

        CheckIfFinished();
    }

    private void CheckIfFinished() {

        if (movement_total >= 1)
        {
            // Setting the rotation exactly to the target means the next step starts from the
            // precise pose rather than the last blended frame.
            object_affected.transform.rotation = desired_rot;
            OnFinishedBehaviour();
        }

    }

    /// <summary>
    /// Records the current rotation for FIXED_ROTATION; the first entry recorded is the starting
    /// pose.
    /// </summary>
    public void AddRotationToList()
    {
        rotation_list.Add(object_affected.transform.rotation);
    }

    public void ReturnToOriginalRotation()
    {
        if (rotation_list.Count > 0)
        {
            object_affected.transform.rotation = rotation_list[0];
        }
    }


    /// <summary>
    /// Clears only the list the current mode uses.
    /// </summary>
    public void ResetList()
    {
        switch (rotation_type)
        {
            case ROTATIONTYPE.SIMPLE_ADD_DEGREES:
                degrees_list.Clear();
                break;
            case ROTATIONTYPE.FIXED_ROTATION:
                rotation_list.Clear();
                break;
        }
        
    }
}
