/*
 * Queues move and look instructions for the mirror character and plays them in order; the
 * character it drives is the one held by the mirror manager. AddCallback collects callbacks that
 * the next MoveTo or LookAt passes to its new instruction. StartExecutions puts the mirror
 * character into its scripted state and starts the first instruction. Each instruction calls
 * ExecNextInstruction when it finishes, and after the last the queue is cleared and the sequence
 * callback runs. Instructions report the computed pose through RawPos and RawRot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class SMirrorInstructionSystem : MonoBehaviour
{
    /// <summary>
    /// A callback plus the seconds to wait once its instruction has finished.
    /// </summary>
    public struct InstructionCallback
    {
        public UnityAction callback;
        public float delay_time;

        public InstructionCallback(UnityAction _callback, float _delay_time)
        {
            callback = _callback;
            delay_time = _delay_time;
        }
    }

    // Variables
    private int actual_instruction_idx;
    /// <summary>
    /// Stored by StartExecutions and used only after the final instruction.
    /// </summary>
    private float sequence_callback_delay;
    private UnityAction sequence_callback;
    /// <summary>
    /// Callbacks held for the next MoveTo or LookAt call, which hands them to its instruction and
    /// then clears this list.
    /// </summary>
    private List<InstructionCallback> instruction_callback_list = new List<InstructionCallback>();
    private List<ICharacterBaseInstruction> instruction_list = new List<ICharacterBaseInstruction>();


    // Public variables
    [HideInInspector]
    public Vector3 RawPos;
    [HideInInspector]
    public Quaternion RawRot;

    [HideInInspector]
    public GameObject aux_go;


    // MonoBehaviour functions
    void Awake()
    {
        // Registered in Awake so Singleton exposes it before Start methods run.
        Singleton.Instance.MirrorInstructionSystem = this;
    }
    void Start()
    {
        // Helper object pointed with LookAt to get a facing without touching the mirror character.
        // It is created here, so instructions must not run before Start.
        aux_go = new GameObject();
        aux_go.name = "CharacterInstructionsAuxGO";
    }


    // My functions
    public void AddCallback(UnityAction _instruction_callback, float _callback_delay = 0.0f)
    {
        instruction_callback_list.Add(new InstructionCallback(_instruction_callback, _callback_delay));
    }
    public void MoveTo(Vector3 _target_position, float _walk_speed, float _instruction_delay = 0.0f)
    {
        // The new instruction copies the pending callbacks in its constructor, so the Clear that
        // follows leaves its copy intact.
        instruction_list.Add(new SMirrorMoveInstruction(_target_position, _walk_speed, _instruction_delay, this, instruction_callback_list));

        instruction_callback_list.Clear();
    }
    public void LookAt(Vector3 _target_position, float _rot_time, float _instruction_delay = 0.0f)
    {
        instruction_list.Add(new SMirrorLookInstruction(_target_position, _rot_time, _instruction_delay, this, instruction_callback_list));

        instruction_callback_list.Clear();
    }

    public void StartExecutions(UnityAction _callback = null, float _callback_delay = 0.0f)
    {
        // RawPos is seeded from the mirror character controller's transform position, which is
        // where the first move begins.
        Singleton.Instance.MirrorManager.MirrorCharacter.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SCRIPT);
        RawPos = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform.position;

        sequence_callback = _callback;
        sequence_callback_delay = _callback_delay;

        // The queue must hold at least one instruction, or index 0 throws. ExecNextInstruction
        // starts all the others.
        instruction_list[0].ExecMyself();
    }
    public void StopExecutions()
    {
        // Stops the instruction coroutines on the shared coroutine launcher and empties both
        // queues.
        Singleton.Instance.CoroutineLauncher.StopInstructionCoroutines();

        actual_instruction_idx = 0;

        instruction_list.Clear();
        instruction_callback_list.Clear();
    }

    public void ExecNextInstruction()
    {
        // With two instructions, finishing index 0 starts 1. When 1 finishes, 1 + 1 is not below
        // 2, so the sequence ends and resets.
        if ((actual_instruction_idx + 1) < instruction_list.Count)
        {
            ++actual_instruction_idx;
            instruction_list[actual_instruction_idx].ExecMyself();
        }
        else
        {
            actual_instruction_idx = 0;

            instruction_list.Clear();
            instruction_callback_list.Clear();

            if (sequence_callback != null)
            {
                // Run on this component, not through the coroutine launcher.
                StartCoroutine(CallbackWithDelay(sequence_callback, sequence_callback_delay));
            }
        }
    }
    public IEnumerator CallbackWithDelay(UnityAction _callback, float _delay_time)
    {
        // Adds Time.deltaTime each frame until the delay is reached. A zero delay runs the
        // callback on the first pass, and a 1 s delay at 50 frames per second takes about 50
        // frames.
        float current_delay_time = 0.0f;

        while (true)
        {
            if (current_delay_time < _delay_time)
            {
                current_delay_time += Time.deltaTime;
            }
            else
            {
                _callback();
                break;
            }

            yield return null;
        }
    }
}
