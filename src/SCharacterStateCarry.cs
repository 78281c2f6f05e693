/*
 * Carrying state. Button A either climbs a LOW ledge or interacts with the world; button B drops
 * the carried item by spawning its linked object and then unequipping it.
 */
using UnityEngine;

public class SCharacterStateCarry : SCharacterState
{
    public SCharacterStateCarry(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.CARRYING; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }

    public override void ButtonA()
    {
        // If any climbable level exists, only a LOW level leads to CLIMB; a higher level makes the
        // press do nothing. Interaction happens only when there is no level at all.
        if (CharacterController.HasLevelToClimb())
        {
            if (CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.LOW) 
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.CLIMB);
        }
        else
            CharacterManager.WorldInteraction.Interact();

        Debug.Log("Button A on Carrying state");
    }

    public override void ButtonB()
    {
        Debug.Log("Unequipp from carrying state");
        // The spawn reads the equipped asset, so it must run before UnequipObject. The copy
        // appears at PlayerFollow with no rotation.
        GameObject new_obj = GameObject.Instantiate(CharacterManager.EquipManager.AssetEquipped.obj.linked_obj);
        new_obj.transform.position = CharacterManager.PlayerFollow.position;
        new_obj.transform.rotation = Quaternion.identity;

        Singleton.Instance.CharacterManager.UnequipObject();
    }
}
