/*
 * Handles a fall. Entering raises the fall animation and records the starting height; each frame
 * casts the fall ray and applies dragged movement with steering. Controller landing events switch
 * to NORMAL or SWIM. A position more than 5 units below the water_plane object also switches to
 * SWIM. The parachute input switches to PARACHUTE when the inventory holds one. Exit restores the
 * speed captured at construction and fades out the fall layer.
 */
using Pathfinding;
using UnityEngine;

public class SCharacterStateFall : SCharacterState
{
    float current_speed;

    float orig_speed;

    GameObject water;

    float start_fall_height;

    public SCharacterStateFall(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        CharacterController.OnFallGround.AddListener(FallGround);
        CharacterController.OnFallWater.AddListener(FallWater);
        // Speed is captured once here, not at the start of each fall, and written back on every
        // exit.
        orig_speed = CharacterController.Speed;
        // Found by name once. If there is no water_plane, StateUpdate skips the water check.
        water = GameObject.Find("water_plane");
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.FALL; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.fall_bool, true);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 1f, .2f);
        current_speed = CharacterController.ActualSpeed;
        start_fall_height = CharacterController.MyRigibody.position.y;
    }
    
    public override void StateUpdate()
    {
        CharacterController.FallingRaycast(false);

        if (water != null)
        {
            Vector3 position_character = CharacterController.transform.position;
            // Backup for the OnFallWater event. For example, with the plane at y 0, falling below
            // y -5 switches to SWIM.
            if (position_character.y < water.transform.position.y - 5f)
            {
                Debug.Log("Water fall double check.");
                FallWater();
            }
        }
    }

    public override void StateFixedUpdate()
    {
        CharacterController.MovePositionDragged();
        CharacterController.SteeringRotation();
    }

    public override void CallBack()
    {
        base.CallBack();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterController.Speed = orig_speed;
        CharacterManager.CharColliderWalls.enabled = true;
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 0f, .2f);
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    void FallGround()
    {
        if (CharacterManager.ActualState.MyState == MyState)
        {
            AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.fall_bool, false);
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            Singleton.Instance.WorldInteraction.StartWorldInteraction();
            Singleton.Instance.WorldInteraction.ForceRefresh(true);
        }
    }
    /// <summary>
    /// The state check makes repeat calls do nothing once SWIM is active.
    /// </summary>
    void FallWater()
    {
        if (CharacterManager.ActualState.MyState == MyState)
        {
            AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.fall_bool, false);
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SWIM);
        }
    }

    /// <summary>
    /// Example: a fall starting at y 10 switches to PARACHUTE once the body is below y 9, setting
    /// CanGlide first.
    /// </summary>
    void CheckFallDistanceToGlide()
    {
        if (CharacterController.MyRigibody.position.y < start_fall_height - 1f)
        {
            CharacterController.CanGlide = true;
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
        }
    }

    public override void  ButtonX()
    {
        InputParachute();
    }

    public override void KeyboardParachute()
    {
        InputParachute();
    }

    void InputParachute()
    {
        if (Singleton.Instance.InventoryManager.HasParachuteInInventory)
        {
            Debug.Log("Change to parachute state from Fall State.");
            // Clears the fall animation and fades out its layer before switching; nothing happens
            // without a parachute.
            AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.fall_bool, false);
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 0f, .2f);
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
        }
    }
}
