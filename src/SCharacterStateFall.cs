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
        character_controller.OnFallGround.AddListener(FallGround);
        character_controller.OnFallWater.AddListener(FallWater);
        // Speed read at construction is restored on every exit, undoing any change made while
        // falling.
        orig_speed = character_controller.Speed;
        // A missing water plane disables the backup water check.
        water = GameObject.Find("water_plane");
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.FALL; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        animator_manager.SetBool(animator_manager.AnimatorHashId.fall_bool, true);
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 1f, .2f);
        current_speed = character_controller.ActualSpeed;
        start_fall_height = character_controller.MyRigibody.position.y;
    }
    
    public override void StateUpdate()
    {
        character_controller.FallingRaycast(false);

        if (water != null)
        {
            Vector3 position_character = character_controller.transform.position;
            // Backup check: more than 5 m under the water plane counts as a water landing even
            // without the fall event.
            if (position_character.y < water.transform.position.y - 5f)
            {
                Debug.Log("Water fall double check.");
                FallWater();
            }
        }
    }

    public override void StateFixedUpdate()
    {
        character_controller.MovePositionDragged();
        character_controller.SteeringRotation();
    }

    public override void CallBack()
    {
        base.CallBack();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        character_controller.Speed = orig_speed;
        character_manager.CharColliderWalls.enabled = true;
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 0f, .2f);
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    void FallGround()
    {
        // Ground and water events are shared with other states, so only the current state handles
        // them.
        if (character_manager.ActualState.MyState == MyState)
        {
            animator_manager.SetBool(animator_manager.AnimatorHashId.fall_bool, false);
            character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            Singleton.Instance.WorldInteraction.StartWorldInteraction();
            Singleton.Instance.WorldInteraction.ForceRefresh(true);
        }
    }
    void FallWater()
    {
        if (character_manager.ActualState.MyState == MyState)
        {
            animator_manager.SetBool(animator_manager.AnimatorHashId.fall_bool, false);
            character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SWIM);
        }
    }

    void CheckFallDistanceToGlide()
    {
        if (character_controller.MyRigibody.position.y < start_fall_height - 1f)
        {
            character_controller.CanGlide = true;
            character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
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
        // Without a parachute in the inventory the button does nothing and the fall goes on.
        if (Singleton.Instance.InventoryManager.HasParachuteInInventory)
        {
            Debug.Log("Change to parachute state from Fall State.");
            animator_manager.SetBool(animator_manager.AnimatorHashId.fall_bool, false);
            animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 0f, .2f);
            character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
        }
    }
}
