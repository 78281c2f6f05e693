/*
 * Lets the character turn object_affected about the world up axis by pushing sideways against it.
 * While in_puzzle holds and CharacterHasArrived has been set, Update compares the camera-relative
 * input direction with the horizontal direction from the object to the character. Input roughly
 * perpendicular to that line turns the object one way or the other, at a rate scaled by the
 * input's size; input along the line, or no input, stops it. The same test drives the push
 * animator parameters and a sound posted once per push and faded out when it ends. Reset restores
 * the local rotation captured in Start.
 */
using UnityEngine;

public class SpuzzleRotateAdvanced : SBasicPuzzleMechanic, IResetObject {

    public bool CharacterHasArrived { set { character_has_arrived = value; } }
    public bool Rotating
    {
        get
        {
            return rotating;
        }
    }
    /// <summary>
    /// Gate for all rotation: set through the CharacterHasArrived property and cleared by
    /// ExitPuzzleMechanic.
    /// </summary>
    private bool character_has_arrived;
    private bool rotating = false;
    private Quaternion initial_local_rotation_object;
    private SAnimatorManager animator_manager;
    /// <summary>
    /// True while the push sound has been posted and not yet stopped, so it is posted only once per
    /// push.
    /// </summary>
    private bool once = false;

    // Use this for initialization
    public override void Start () 
	{
        base.Start();

        if (object_affected != null) { initial_local_rotation_object = object_affected.transform.localRotation; }

        animator_manager = Singleton.Instance.AnimatorManager;
	}

    // Update is called once per frame
    public override void Update ()
    {
        base.Update();

        if (character_has_arrived == false) return;

        if (in_puzzle)
        {
            RotateObjectAffected();

        }
	}

    public override void DoPuzzleBehaviour()
    {
        if (!doing_logic)
        {
            base.DoPuzzleBehaviour();
        }
    }

    private void RotateObjectAffected()
    {
        Vector3 pos1 = Singleton.Instance.CharacterController.transform.position;
        // Shifting the object down by the height difference puts it at the character's y, making
        // forward the horizontal vector from the object to the character.
        float height = object_affected.transform.position.y - pos1.y;
        Vector3 forward = pos1 - (object_affected.transform.position - new Vector3(0,height,0));

        Vector3 forwardCharToCam = Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager);

        if (forwardCharToCam.magnitude >= 0.1f)
        {
            int sign;

            Vector3 cross_product = Vector3.Cross(forwardCharToCam, forward);

            // Vector3.Angle returns 0 to 180. The sign of the cross product's y spreads this over
            // -180 to 180, with input on one side of forward negative and on the other positive.
            sign = cross_product.y >= 0 ? -1 : 1;


            float signed_angle = Vector3.Angle(forwardCharToCam, forward) * sign;



            animator_manager.SetFloat(animator_manager.AnimatorHashId.push_speed_float, CalculateAnimatorPushSpeed());

            // The two push ranges run from 40 to 140 degrees on either side, inclusive. The third
            // branch covers every other angle, so each input falls in exactly one branch.
            if (signed_angle >= -140f && signed_angle <= -40f)
            {

                if (!once)
                {
                    AkSoundEngine.PostEvent("ETotemLook", this.gameObject);
                    once = true;
                }

                rotating = true;

                // Input within 90 degrees of the character's facing plays the forward push,
                // otherwise the backward one.
                if ((Vector3.Angle(forwardCharToCam, Singleton.Instance.CharacterController.transform.forward) < 90))
                {
                    animator_manager.SetBool(animator_manager.AnimatorHashId.push_bool, true);
                }
                else
                {
                    animator_manager.SetBool(animator_manager.AnimatorHashId.push_backward_bool, true);
                }

                // Turns by magnitude / 3 * speed degrees per second, so full input at speed 30
                // gives 10 degrees per second. The sign is opposite to the other branch.
                object_affected.transform.rotation = Quaternion.AngleAxis(-forwardCharToCam.magnitude / 3f * speed * Time.deltaTime, Vector3.up) * object_affected.transform.rotation;
            }
            else if (signed_angle >= 40f && signed_angle <= 140f)
            {

                if (!once)
                {
                    AkSoundEngine.PostEvent("ETotemLook", this.gameObject);
                    once = true;
                }

                rotating = true;

                if ((Vector3.Angle(forwardCharToCam, Singleton.Instance.CharacterController.transform.forward) < 90))
                {
                    animator_manager.SetBool(animator_manager.AnimatorHashId.push_bool, true);
                }
                else
                {
                    animator_manager.SetBool(animator_manager.AnimatorHashId.push_backward_bool, true);
                }

                object_affected.transform.rotation = Quaternion.AngleAxis(forwardCharToCam.magnitude / 3f * speed * Time.deltaTime, Vector3.up) * object_affected.transform.rotation;

            }
            else if ((signed_angle > -40 && signed_angle < 40) || (signed_angle < -140f || signed_angle > 140))
            {
                if (once)
                {
                    StopSound();
                }
                rotating = false;

                animator_manager.SetBool(animator_manager.AnimatorHashId.push_bool, false);
                animator_manager.SetBool(animator_manager.AnimatorHashId.push_backward_bool, false);
            }

        }
        else
        {
            if (once)
            {
                StopSound();
            }
            rotating = false;

            animator_manager.SetBool(animator_manager.AnimatorHashId.push_bool, false);
            animator_manager.SetBool(animator_manager.AnimatorHashId.push_backward_bool, false);

        }

        SDebugDraw.Vector(object_affected.transform.position, forward, Color.green);
        SDebugDraw.Vector(pos1, forwardCharToCam, Color.magenta);
    }

    private float CalculateAnimatorPushSpeed()
    {
        float temp = 0f;

        temp = TGScriptUtils.LinearFormula(new Vector2(0f, 0.05f), new Vector2(1, 1.2f), Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager).magnitude);

        return temp;
    
    }

    public override void OnFinishedBehaviour()
    {
        base.OnFinishedBehaviour();
    }

    /// <summary>
    /// Clearing the flag stops Update from rotating until the character arrives again.
    /// </summary>
    public override void ExitPuzzleMechanic()
    {
        base.ExitPuzzleMechanic();
        character_has_arrived = false;
    }

    // Resets object to its initial rotation
    public void Reset()
    {
        if (object_affected != null)
        {
            object_affected.transform.localRotation = initial_local_rotation_object;
        }
    }

    public void PreReset()
    {
    }

    public void PostReset()
    {
    }

    public void StopSound()
    {
        // Stops the event on this GameObject with a 500 ms exponential fade and lets the next push
        // post it again.
        AkSoundEngine.ExecuteActionOnEvent("ETotemLook", AkActionOnEventType.AkActionOnEventType_Stop, this.gameObject, 500, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        once = false;

    }
}
