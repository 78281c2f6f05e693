/*
 * Queues move and look instructions for the player character and runs them one at a time. MoveTo
 * and LookAt each build an instruction object and hand it the callbacks queued by AddCallback
 * since the previous instruction. StartExecutions switches the character to its scripted state and
 * starts the first instruction. Each instruction calls ExecNextInstruction when it finishes; after
 * the last one the queue is emptied and the sequence callback runs. Instructions write the pose
 * they compute into RawPos and RawRot, and use aux_go to work out facings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SCharacterInstructionSystem : MonoBehaviour
{
    /// <summary>
    /// Pairs a callback with the seconds to wait before it runs once its instruction has finished.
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
    /// Set by StartExecutions and used only when the last queued instruction ends.
    /// </summary>
    private float sequence_callback_delay;
    private UnityAction sequence_callback;
    /// <summary>
    /// Callbacks waiting for the next MoveTo or LookAt call, which hands them to the new
    /// instruction and then empties this list.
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
        // Registered in Awake, so the system can be reached through Singleton by the time Start
        // methods run.
        Singleton.Instance.CharacterInstructionSystem = this;
    }
    void Start()
    {
        // Helper object turned with LookAt so instructions can read a facing rotation without
        // rotating the character. It only exists after Start, so instructions must run later than
        // that.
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
        // The instruction copies the pending callbacks in its constructor, so clearing the list
        // afterwards leaves its copy intact.
        instruction_list.Add(new SCharacterMoveInstruction(_target_position, _walk_speed, _instruction_delay, this, instruction_callback_list));

        instruction_callback_list.Clear();
    }
    public void LookAt(Vector3 _target_position, float _rot_time, float _instruction_delay = 0.0f)
    {
        instruction_list.Add(new SCharacterLookInstruction(_target_position, _rot_time, _instruction_delay, this, instruction_callback_list));

        instruction_callback_list.Clear();
    }

    public void StartExecutions(UnityAction _callback = null, float _callback_delay = 0.0f)
    {
        // RawPos is seeded from the rigidbody position, because the first move instruction starts
        // its path from RawPos.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SCRIPT);
        RawPos = Singleton.Instance.CharacterController.MyRigibody.position;

        sequence_callback = _callback;
        sequence_callback_delay = _callback_delay;

        // At least one instruction must be queued, since index 0 on an empty list throws. Every
        // later instruction is started by ExecNextInstruction.
        instruction_list[0].ExecMyself();
    }
    public void StopExecutions()
    {
        // Stops the instruction coroutines on the shared launcher and drops all queued
        // instructions and callbacks.
        Singleton.Instance.CoroutineLauncher.StopInstructionCoroutines();

        actual_instruction_idx = 0;

        instruction_list.Clear();
        instruction_callback_list.Clear();
    }

    public void ExecNextInstruction()
    {
        // With three instructions, finishing index 0 starts 1 and finishing 1 starts 2. When 2
        // finishes, 2 + 1 is not below 3, so the sequence ends.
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
                // Started on this component rather than through the coroutine launcher.
                StartCoroutine(CallbackWithDelay(sequence_callback, sequence_callback_delay));
            }
        }
    }
    public IEnumerator CallbackWithDelay(UnityAction _callback, float _delay_time)
    {
        // Waits by adding Time.deltaTime each frame. With a zero delay the callback runs on the
        // first pass. A 0.5 s delay at 60 frames per second takes about 30 frames.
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
