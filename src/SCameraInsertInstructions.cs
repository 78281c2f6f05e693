/*
 * Plays a scripted camera sequence built step by step and publishes the result as raw_pos and
 * raw_rot. Callers queue callbacks with AddInstructionCallback, then AddInstruction attaches them
 * to a new step. ExecInstructions seeds the raw pose from the camera controller, switches it to
 * the SCRIPT state and starts the first step. Each step waits its delay, eases from the raw pose
 * toward a target transform, fires its callbacks and starts the next step from where it ended;
 * after the last step the lists are cleared and the sequence callback runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SCameraInsertInstructions : MonoBehaviour {

    List<InstructionCallback> instruction_callback_list = new List<InstructionCallback>();
    List<CameraInstruction> instruction_list = new List<CameraInstruction>();
    /// <summary>
    /// Index of the playing step, shared by every step coroutine this component starts.
    /// </summary>
    int actual_instruction_idx = 0;

    public Vector3 raw_pos { get; set; }
    public Quaternion raw_rot { get; set; }

    float sequence_callback_delay = 0f;
    UnityEngine.Events.UnityAction sequence_callback;
    SCameraController camera_controller;
    GameObject aux_go;

    void Awake()
    {
        // Registers in Awake so other objects can find it in their Start.
        Singleton.Instance.CameraInsertInstructions = this;
    }

    void Start ()
    {
        camera_controller = Singleton.Instance.CameraController;
        // Helper object whose LookAt gives the look-only rotation.
        aux_go = new GameObject();
        aux_go.name = "CameraInstructionsEmptyGO";
    }

    public void AddInstructionCallback(UnityEngine.Events.UnityAction _instruction_callback, float _callback_delay = 0f)
    {
        instruction_callback_list.Add(new InstructionCallback(_instruction_callback, _callback_delay));
    }

    public void AddInstruction(Transform _target_trans, float _lerp_time, bool _only_look = false, float _instruction_delay = 0f, LERP_TYPE _lerp_type = LERP_TYPE.SMOOTH)
    {
        instruction_list.Add(new CameraInstruction(_target_trans, _lerp_time, _lerp_type, _only_look, _instruction_delay, instruction_callback_list));
        // The instruction copies the pending callbacks, so clearing here only starts a fresh list
        // for the next step.
        instruction_callback_list.Clear();
    }

    public void ExecInstructions(UnityEngine.Events.UnityAction _callback = null, float _callback_delay = 0)
    {
        raw_rot = camera_controller.transform.rotation;
        raw_pos = camera_controller.transform.position;
        sequence_callback = _callback;
        sequence_callback_delay = _callback_delay;
        // At least one instruction must be queued, as index 0 is read directly.
        StartCoroutine(SmoothMoveAndLook(instruction_list[0]));
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.SCRIPT);
    }

    void InvokeIfNotNull(UnityEngine.Events.UnityAction _instruction_callback)
    {
        if (_instruction_callback != null)
        {
            _instruction_callback();
        }
    }

    IEnumerator SmoothMoveAndLook(CameraInstruction _cam_instruction)
    {
        float current_time = 0f;
        float current_delay_time = 0f;
        Vector3 start_pos = raw_pos;
        Quaternion start_rot = raw_rot;

        aux_go.transform.position = camera_controller.transform.position;
        // The look-only target is fixed once, when the step starts, from the controller's position
        // toward the target's position at that time.
        aux_go.transform.LookAt(_cam_instruction.target_trans.position);
        Quaternion target_rot_only_look = aux_go.transform.rotation;

        while (true)
        {
            // Delay frames do no easing; with a delay of 0 the lerp begins on the first frame.
            if (current_delay_time < _cam_instruction.delay_time)
            {
                current_delay_time += Time.deltaTime;
            }
            else
            {
                current_time += Time.deltaTime;
                float time_step = current_time / _cam_instruction.lerp_time;
                // At t = 0.5: LINEAR gives 0.5, SMOOTH 0.5, SINERP about 0.71 (fast start), COSERP
                // about 0.29 (slow start), QUADRATIC 0.25.
                switch (_cam_instruction.lerp_type)
                {
                    case LERP_TYPE.LINEAR:
                        break;
                    case LERP_TYPE.SMOOTH:
                        time_step = time_step * time_step * time_step * (time_step * (6.0f * time_step - 15.0f) + 10.0f);
                        break;
                    case LERP_TYPE.SINERP:
                        time_step = Mathf.Sin(time_step * Mathf.PI * 0.5f);
                        break;
                    case LERP_TYPE.COSERP:
                        time_step = 1f - Mathf.Cos(time_step * Mathf.PI * 0.5f);
                        break;
                    case LERP_TYPE.QUADRATIC:
                        time_step *= time_step;
                        break;
                    default:
                        break;
                }

                if (!_cam_instruction.only_look)
                {
                    raw_pos = Vector3.Lerp(start_pos, _cam_instruction.target_trans.position, time_step);
                    raw_rot = Quaternion.Lerp(start_rot, _cam_instruction.target_trans.rotation, time_step);
                }
                else
                {
                    raw_rot = Quaternion.Lerp(start_rot, target_rot_only_look, time_step);
                }

                // The last frame usually overshoots lerp_time, so the exact target pose is written
                // instead of the eased value.
                if (current_time >= _cam_instruction.lerp_time)
                {
                    if (!_cam_instruction.only_look)
                    {
                        raw_pos = _cam_instruction.target_trans.position;
                        raw_rot = _cam_instruction.target_trans.rotation;
                    }
                    else
                    {
                        raw_rot = target_rot_only_look;
                    }
                    // Callbacks of a finished step start before the next step, so with zero delay
                    // they run in this frame.
                    if (actual_instruction_idx+1 < instruction_list.Count)
                    {
                        foreach (InstructionCallback ic in _cam_instruction.callback_list)
                        {
                            StartCoroutine(CallbackWithDelay(ic.callback, ic.delay_time));
                        }
                        actual_instruction_idx++;
                        // The next step reads raw_pos and raw_rot as its start, so it continues
                        // from this step's exact end pose.
                        StartCoroutine(SmoothMoveAndLook(instruction_list[actual_instruction_idx]));
                    }
                    else
                    {
                        actual_instruction_idx = 0;
                        // Reset before the end callbacks, so a callback can queue and start a new
                        // sequence.
                        instruction_list.Clear();
                        instruction_callback_list.Clear();
                        // Taken before the step callbacks run, as one of them may start a new sequence.
                        UnityEngine.Events.UnityAction end_callback = sequence_callback;
                        float end_callback_delay = sequence_callback_delay;
                        foreach (InstructionCallback ic in _cam_instruction.callback_list)
                        {
                            StartCoroutine(CallbackWithDelay(ic.callback, ic.delay_time));
                        }
                        if (end_callback != null)
                        {
                            StartCoroutine(CallbackWithDelay(end_callback, end_callback_delay));
                        }
                    }
                    break;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits until the accumulated frame time reaches the delay; with 0 it runs the callback
    /// synchronously inside StartCoroutine.
    /// </summary>
    IEnumerator CallbackWithDelay(UnityEngine.Events.UnityAction _callback, float _delay_time)
    {
        float current_delay_time = 0f;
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

    public struct CameraInstruction
    {
        public Transform target_trans;
        public float lerp_time;
        public LERP_TYPE lerp_type;
        public bool only_look;

        public float delay_time;
        public List<InstructionCallback> callback_list;

        public CameraInstruction(Transform _target_trans, float _lerp_time, LERP_TYPE _lerp_type = LERP_TYPE.SMOOTH, bool _only_look = false, float _delay_time = 0f, List<InstructionCallback> _callback_list = null)
        {
            target_trans = _target_trans;
            lerp_time = _lerp_time;
            lerp_type = _lerp_type;
            only_look = _only_look;
            delay_time = _delay_time;
            // Copies the list so that later clearing of the builder's pending list doesn't empty
            // it; AddInstruction always passes a non-null list.
            callback_list = new List<InstructionCallback>(_callback_list);
        }
    }

    public struct InstructionCallback
    {
        public float delay_time;
        public UnityEngine.Events.UnityAction callback;

        public InstructionCallback(UnityEngine.Events.UnityAction _callback, float _delay_time)
        {
            callback = _callback;
            delay_time = _delay_time;
        }
    }

    public enum LERP_TYPE
    {
        LINEAR,
        SMOOTH,
        SINERP,
        COSERP,
        QUADRATIC
    }
}
