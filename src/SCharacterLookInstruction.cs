/*
 * Turns the player character toward a point over a set time, after an optional delay. ExecMyself
 * starts the Rotation coroutine through the shared coroutine launcher. That coroutine writes an
 * interpolated rotation to the instruction system's RawRot every frame. When the turn completes,
 * it asks the system for the next instruction and then starts this instruction's callbacks, each
 * with its own delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCharacterLookInstruction : ICharacterBaseInstruction
{
    // Variables
    private Vector3 destination;
    /// <summary>
    /// Seconds the turn takes once the delay has passed.
    /// </summary>
    private float rot_time;
    private float delay_time;

    private List<SCharacterInstructionSystem.InstructionCallback> callback_list;
    private SCharacterInstructionSystem char_ins_system;
    private SCoroutineLauncher coroutine_launcher;


    // Constructor
    public SCharacterLookInstruction(Vector3 _destination, float _rot_time, float _delay_time, SCharacterInstructionSystem _char_ins_system, List<SCharacterInstructionSystem.InstructionCallback> _callback_list = null)
    {
        destination = _destination;
        rot_time = _rot_time;
        delay_time = _delay_time;
        char_ins_system = _char_ins_system;
        // The callback list is copied and stored; the callbacks run when the instruction ends.
        callback_list = _callback_list != null ? new List<SCharacterInstructionSystem.InstructionCallback>(_callback_list) : new List<SCharacterInstructionSystem.InstructionCallback>();
        coroutine_launcher = Singleton.Instance.CoroutineLauncher;
    }


    // My functions
    public void ExecMyself()
    {
        coroutine_launcher.StartInstructionCoroutine(Rotation());
    }
    void InstructionEnded()
    {
        // The next instruction is launched first, and the callbacks start after it, so they run
        // alongside it.
        char_ins_system.ExecNextInstruction();
        foreach (SCharacterInstructionSystem.InstructionCallback callback in callback_list)
        {
            coroutine_launcher.StartInstructionCoroutine(char_ins_system.CallbackWithDelay(callback.callback, callback.delay_time));
        }
    }


    // Coroutines
    IEnumerator Rotation()
    {
        float current_time = 0.0f;
        float current_delay_time = 0.0f;
        
        // The start and target rotations are taken when the coroutine starts, before the delay
        // counts down. The look point is dropped to the character's height, so only the heading
        // changes: a destination of (4, 5, 0) with the character at y 1 gives height_diff 4 and a
        // look point of (4, 1, 0).
        Quaternion init_rot = Singleton.Instance.CharacterController.transform.rotation;
        char_ins_system.RawRot = init_rot;
        char_ins_system.aux_go.transform.position = Singleton.Instance.CharacterController.transform.position;
        float height_diff = (destination.y - char_ins_system.aux_go.transform.position.y);
        char_ins_system.aux_go.transform.LookAt(destination - new Vector3(0.0f, height_diff, 0.0f));
        Quaternion target_rot = char_ins_system.aux_go.transform.rotation;
        
        while (true)
        {
            if (current_delay_time < delay_time)
            {
                current_delay_time += Time.deltaTime;
            }
            else
            {
                // Sets the animator speed input to 0.01 on every frame of the turn.
                Singleton.Instance.AnimatorManager.SetSpeedInput(0.01f);

                current_time += Time.deltaTime;
                // Quaternion.Lerp clamps the factor to 0..1. With rot_time 0.5 and 0.2 s frames,
                // the factor goes 0.4, 0.8, 1.2; the third frame ends the turn and RawRot is then
                // set to the exact target.
                float lerp_val = current_time / rot_time;

                char_ins_system.RawRot = Quaternion.Lerp(init_rot, target_rot, lerp_val);

                if (current_time >= rot_time)
                {
                    InstructionEnded();
                    char_ins_system.RawRot = target_rot;

                    break;
                }
            }

            yield return null;
        }
    }
}
