/*
 * Turns the mirror character toward a point over a set time, after an optional delay. ExecMyself
 * starts the Rotation coroutine through the shared coroutine launcher. Each frame the coroutine
 * writes an interpolated rotation to the mirror instruction system's RawRot. Once the turn is
 * complete, it asks that system for the next instruction and then starts its own callbacks, each
 * with its own delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMirrorLookInstruction : ICharacterBaseInstruction
{
    // Variables
    private Vector3 destination;
    /// <summary>
    /// Seconds the turn takes after the delay.
    /// </summary>
    private float rot_time;
    private float delay_time;

    private List<SMirrorInstructionSystem.InstructionCallback> callback_list;
    private SMirrorInstructionSystem char_ins_system;
    private SCoroutineLauncher coroutine_launcher;


    // Constructor
    public SMirrorLookInstruction(Vector3 _destination, float _rot_time, float _delay_time, SMirrorInstructionSystem _char_ins_system, List<SMirrorInstructionSystem.InstructionCallback> _callback_list = null)
    {
        destination = _destination;
        rot_time = _rot_time;
        delay_time = _delay_time;
        char_ins_system = _char_ins_system;
        // The callbacks are copied and kept; they start when the instruction ends.
        callback_list = _callback_list != null ? new List<SMirrorInstructionSystem.InstructionCallback>(_callback_list) : new List<SMirrorInstructionSystem.InstructionCallback>();
        coroutine_launcher = Singleton.Instance.CoroutineLauncher;
    }


    // My functions
    public void ExecMyself()
    {
        coroutine_launcher.StartInstructionCoroutine(Rotation());
    }
    void InstructionEnded()
    {
        // The next instruction is started before this instruction's callbacks, so those callbacks
        // run alongside it.
        char_ins_system.ExecNextInstruction();
        foreach (SMirrorInstructionSystem.InstructionCallback callback in callback_list)
        {
            coroutine_launcher.StartInstructionCoroutine(char_ins_system.CallbackWithDelay(callback.callback, callback.delay_time));
        }
    }


    // Coroutines
    IEnumerator Rotation()
    {
        float current_time = 0.0f;
        float current_delay_time = 0.0f;

        // The rotations are captured when the coroutine starts, before the delay. The look point
        // is brought down to the mirror character's height so the turn is heading only:
        // destination (2, 3, 2) with the character at y 0 gives height_diff 3 and a look point of
        // (2, 0, 2).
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
                // Looks up the animator manager under the mirror character on every frame and sets
                // its speed input to 0.01 while turning.
                Singleton.Instance.MirrorManager.MirrorCharacter.GetComponentInChildren<SAnimatorManager>().SetSpeedInput(0.01f);

                current_time += Time.deltaTime;
                // The factor is clamped by Quaternion.Lerp. With rot_time 1 and 0.3 s frames it
                // goes 0.3, 0.6, 0.9, 1.2; the fourth frame finishes the turn and RawRot is then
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
