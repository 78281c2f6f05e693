/*
 * Walks the mirror character in a straight line to a point at its current height while turning it
 * toward that point. ExecMyself starts two coroutines through the shared coroutine launcher.
 * Movement writes the interpolated position into the mirror instruction system's RawPos, and
 * Rotation writes RawRot over a fixed quarter second. Both first wait for the same delay. Only
 * Movement finishes the instruction: it asks the system for the next instruction and then starts
 * the callbacks attached to this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMirrorMoveInstruction : ICharacterBaseInstruction
{
    // Variables
    private Vector3 destination;
    /// <summary>
    /// Units per second; the walk duration is the path length divided by this.
    /// </summary>
    private float walk_speed;
    private float delay_time;

    private List<SMirrorInstructionSystem.InstructionCallback> callback_list;
    private SMirrorInstructionSystem char_ins_system;
    private SCoroutineLauncher coroutine_launcher;


    // Constructor
    public SMirrorMoveInstruction(Vector3 _destination, float _walk_speed, float _delay_time, SMirrorInstructionSystem _char_ins_system, List<SMirrorInstructionSystem.InstructionCallback> _callback_list = null)
    {
        destination = _destination;
        walk_speed = _walk_speed;
        delay_time = _delay_time;
        char_ins_system = _char_ins_system;
        // Copied because the mirror instruction system clears its pending list straight after
        // building this instruction.
        callback_list = _callback_list != null ? new List<SMirrorInstructionSystem.InstructionCallback>(_callback_list) : new List<SMirrorInstructionSystem.InstructionCallback>();
        coroutine_launcher = Singleton.Instance.CoroutineLauncher;
    }


    // My functions
    public void ExecMyself()
    {
        coroutine_launcher.StartInstructionCoroutine(Movement());
        coroutine_launcher.StartInstructionCoroutine(Rotation());
    }
    /// <summary>
    /// Only Movement calls this; Rotation finishing does not advance the sequence.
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

        // The path starts at RawPos, which StartExecutions seeds and earlier moves update, not at
        // the live transform. The target takes the destination's x and z at the mirror character's
        // current y.
        Vector3 start_pos = char_ins_system.RawPos;
        float height_diff = (destination.y - Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform.position.y);
        Vector3 target_pos = destination - new Vector3(0.0f, height_diff, 0.0f);
        // Path length over speed: 4 units at walk_speed 0.5 gives lerp_time 8, so at 2 s the
        // factor is 0.25 and the character is a quarter of the way.
        float lerp_time = (target_pos - start_pos).magnitude / walk_speed;

        while (true)
        {
            if (current_delay_time < delay_time)
            {
                current_delay_time += Time.deltaTime;
            }
            else
            {
                // Looks up the animator manager under the mirror character on every frame and sets
                // its speed input to 0.4 while walking.
                Singleton.Instance.MirrorManager.MirrorCharacter.GetComponentInChildren<SAnimatorManager>().SetSpeedInput(0.4f);

                current_time += Time.deltaTime;
                float lerp_val = current_time / lerp_time;
                char_ins_system.RawPos = Vector3.Lerp(start_pos, target_pos, lerp_val);

                if (current_time >= lerp_time)
                {
                    InstructionEnded();
                    // Vector3.Lerp clamps the factor, and the position is then set exactly to the
                    // target.
                    char_ins_system.RawPos = target_pos;

                    // Each callback waits its own delay, counted from this point, after the next
                    // instruction has been launched.
                    foreach (SMirrorInstructionSystem.InstructionCallback callback in callback_list)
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
        // The turn lasts a fixed 0.25 s, whatever the walk length.
        float rot_time = 0.25f;

        // aux_go is placed at the mirror character and aimed at the destination lowered to the
        // character's height, so the target facing changes only the heading.
        Quaternion init_rot = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform.rotation;
        char_ins_system.RawRot = init_rot;
        char_ins_system.aux_go.transform.position = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform.position;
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
