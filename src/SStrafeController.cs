using UnityEngine;

public class SStrafeController : MonoBehaviour
{
    int animator_direction;
    float movement_angle;
    float back_forward_angle_limit = 20;
    
    Vector3 character_forward;
    Vector3 movement_vector;
   
    SCameraController camera_controller;
    SCharacterController character_controller; // Reference to the player controller
    SAnimatorManager animator_manager;

    void Start()
    {
        camera_controller = Singleton.Instance.CameraController;
        character_controller = Singleton.Instance.CharacterController;
        animator_manager = Singleton.Instance.CharacterController.AnimatorManager;
    }

    public void StrafeUpdate()
    {
        CalculateDirection(); //Calculate look direction on angles, based on camera direction
        AnimatorControl(); //Control animations to animator, based on look direction
    }

    void CalculateDirection()
    {
        // Get camera relative direction
        movement_vector = camera_controller.GetCameraRelativeDirection(Singleton.Instance.CharacterManager);

        character_forward = character_controller.CharacterForward;

        // Movement
        if (movement_vector.magnitude > 0)
        {
            movement_vector = Vector3.Normalize(movement_vector); //normalize (length 1) the input so we dont get faster diagonal movement
            animator_manager.SetStrafeMoving(true);
        }
        else
        {
            animator_manager.SetStrafeMoving(false);
            // Direction 0 is ignored by AnimatorControl, so on no input the animator keeps its
            // last strafe direction; the checks below can still overwrite it because the zero
            // vector yields an angle of 0.
            animator_direction = 0;
        }

        // Calculate angle, (we learned that cross performs a cross product and then we can evaluate on the resulting result if angle is positive or negative (cross tells which has higher angle))
        int angle_symbol;
        Vector3 cross = Vector3.Cross(character_forward, movement_vector);
        // In Unity's left-handed frame a non-negative cross.y puts the movement on the character's
        // right: a positive sign, read below as right (4); a negative one is read as left (2).
        if (cross.y >= 0)
        {
            angle_symbol = 1;
        }
        else
        {
            angle_symbol = -1;
        }

        // Calculate the angle between the character forward and movement direction
        movement_angle = Vector3.Angle(character_forward, movement_vector) * angle_symbol;

        // Calculate angle limiter variance
        float angle_limiter_variance = back_forward_angle_limit / 2;
        // With a limit of 20, forward is any angle in [-10, 10] and backward any angle within 10
        // of ±180; the rest counts as a side.
        bool is_between_forward_angles = movement_angle >= -angle_limiter_variance && movement_angle <= angle_limiter_variance;
        bool is_between_backward_angles = movement_angle <= -180 + angle_limiter_variance || movement_angle >= 180 - angle_limiter_variance;

        // Forward & Backward (animator_direction has default value of 0 which is an idle animation)
        if (is_between_forward_angles) { animator_direction = 1; }
        if (is_between_backward_angles) { animator_direction = 3; }

        // If is not backward & forward
        if (!is_between_forward_angles && !is_between_backward_angles)
        {
            // Right
            if (angle_symbol == 1) { animator_direction = 4; }
            // Left
            if (angle_symbol == -1) { animator_direction = 2; }
        }

    }
    void AnimatorControl()
    {
        switch (animator_direction)
        {
            case 1:
                animator_manager.SetStrafeDirection(animator_direction);
                break;
            case 2:
                animator_manager.SetStrafeDirection(animator_direction);
                break;
            case 3:
                animator_manager.SetStrafeDirection(animator_direction);
                break;
            case 4:
                animator_manager.SetStrafeDirection(animator_direction);
                break;
            default:
                break;
        }
    }

    public void SetStrafeLayer(bool _value)
    {
        if (_value)
        {
            // Strafe and PullMechAimIdle layers are blended together over 0.2; SetStrafeLayerOnly
            // touches Strafe alone.
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers[SAnimatorLayers.Strafe], 1,0.2f);
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers[SAnimatorLayers.PullMechAimIdle], 1, 0.2f);
        }
        else
        {
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers[SAnimatorLayers.Strafe], 0, 0.2f);
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers[SAnimatorLayers.PullMechAimIdle], 0, 0.2f);
        }
    }
    public void SetStrafeLayerOnly(bool _value)
    {
        if (_value)
        {
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers[SAnimatorLayers.Strafe], 1, 0.2f);
        }
        else
        {
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers[SAnimatorLayers.Strafe], 0, 0.2f);
        }
    }
}
