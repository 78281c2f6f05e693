/*
 * Walks the player character in a straight line to a point at its current height while turning it
 * toward that point. ExecMyself starts two coroutines through the shared coroutine launcher.
 * Movement writes the interpolated position to the instruction system's RawPos, and Rotation
 * writes RawRot over a fixed quarter second. Both first wait out the same delay. Only Movement
 * ends the instruction: it asks the system for the next instruction and then starts this
 * instruction's callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCharacterMoveInstruction : ICharacterBaseInstruction
{
    // Variables
    private Vector3 destination;
    /// <summary>
    /// Units per second; the path length is divided by it to get the walk duration.
    /// </summary>
    private float walk_speed;
    private float delay_time;

    private List<SCharacterInstructionSystem.InstructionCallback> callback_list;
    private SCharacterInstructionSystem char_ins_system;
    private SCoroutineLauncher coroutine_launcher;


    // Constructor
    public SCharacterMoveInstruction(Vector3 _destination, float _walk_speed, float _delay_time, SCharacterInstructionSystem _char_ins_system, List<SCharacterInstructionSystem.InstructionCallback> _callback_list = null)
    {
        destination = _destination;
        walk_speed = _walk_speed;
        delay_time = _delay_time;
        char_ins_system = _char_ins_system;
        // Copied because the instruction system clears its own pending list right after building
        // this instruction.
        callback_list = _callback_list != null ? new List<SCharacterInstructionSystem.InstructionCallback>(_callback_list) : new List<SCharacterInstructionSystem.InstructionCallback>();
        coroutine_launcher = Singleton.Instance.CoroutineLauncher;
    }


    // My functions
    public void ExecMyself()
    {
        coroutine_launcher.StartInstructionCoroutine(Movement());
        coroutine_launcher.StartInstructionCoroutine(Rotation());
    }
    /// <summary>
    /// Called only from Movement, so the end of Rotation never moves the sequence forward.
    /// </summary>
    void InstructionEnded()
    {
        char_ins_system.ExecNextInstruction();
    }


    // Coroutines
    IEnumerator Movement()
    {
        float current_time = 0.0f;
        float current_delay_time = 0.0f;

        // The walk starts from RawPos rather than the live transform; StartExecutions sets RawPos
        // and earlier moves update it. The target keeps the destination's x and z but takes the
        // character's current y.
        Vector3 start_pos = char_ins_system.RawPos;
        float height_diff = (destination.y - Singleton.Instance.CharacterController.transform.position.y);
        Vector3 target_pos = destination - new Vector3(0.0f, height_diff, 0.0f);
        // The duration is path length over speed: 6 units at walk_speed 2 gives lerp_time 3, so at
        // 1.5 s the factor is 0.5 and the position is halfway.
        float lerp_time = (target_pos - start_pos).magnitude / walk_speed;

        while (true)
        {
            if (current_delay_time < delay_time)
            {
                current_delay_time += Time.deltaTime;
            }
            else
            {
                // Sets the animator speed input to 0.4 on every frame of the walk.
                Singleton.Instance.AnimatorManager.SetSpeedInput(0.4f);

                current_time += Time.deltaTime;
                float lerp_val = current_time / lerp_time;
                char_ins_system.RawPos = Vector3.Lerp(start_pos, target_pos, lerp_val);

                if (current_time >= lerp_time)
                {
                    InstructionEnded();
                    // Vector3.Lerp clamps the factor. The position is then set exactly to the
                    // target, so the last frame's leftover time adds no drift.
                    char_ins_system.RawPos = target_pos;

                    // Each callback counts its own delay from this point, after the next
                    // instruction has been launched.
                    foreach (SCharacterInstructionSystem.InstructionCallback callback in callback_list)
                    {
                        coroutine_launcher.StartInstructionCoroutine(char_ins_system.CallbackWithDelay(callback.callback, callback.delay_time));
                    }

                    break;
                }
            }

            yield return null;
        }
    }
    IEnumerator Rotation()
    {
        float current_time = 0.0f;
        float current_delay_time = 0.0f;
        // The turn always lasts 0.25 s, whatever the walk length.
        float rot_time = 0.25f;

        // aux_go is placed at the character and pointed at the destination lowered to the
        // character's height, which gives a facing that changes only the heading.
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
                current_time += Time.deltaTime;
                float lerp_val = current_time / rot_time;

                char_ins_system.RawRot = Quaternion.Lerp(init_rot, target_rot, lerp_val);

                if (current_time >= rot_time)
                {
                    char_ins_system.RawRot = target_rot;

                    break;
                }
            }

            yield return null;
        }
    }
}
