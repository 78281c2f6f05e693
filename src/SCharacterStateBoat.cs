/*
 * Boat-riding state. Its only action of its own, on entry, sets the sound engine's
 * ShoreShortestDistance RTPC to 1.0; all other behaviour is inherited from SCharacterState.
 */
using UnityEngine;

public class SCharacterStateBoat : SCharacterState
{

    public SCharacterStateBoat(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.BOAT; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        AkSoundEngine.SetRTPCValue("ShoreShortestDistance", 1.0f);
    }
}
