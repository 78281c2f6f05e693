/*
 * Shows a runtime debug overlay for the character, toggled with Alt+C. It lists gravity, collider
 * and root-motion flags, all character states with the current and previous ones highlighted, the
 * last five state changes, level-detector ray hits and animator layer activity. If Start finds no
 * canvas, the component stays inert. The two state texts refresh from CharacterStateChange events
 * even while the overlay is hidden; the other texts refresh each frame only while it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class SCharacterDebugger : MonoBehaviour {
    private Canvas canvas_char_deb;
    private Text text_gravity;
    private Text text_collider;
    private Text text_root_motion;
    private Text text_states;
    private Text text_state_queue;
    private Text text_rays;
    private Text text_layers;

    private bool showing_canvas = false;
    private bool alt_pressed = false;
    private bool c_pressed = false;
    /// <summary>
    /// Latches after a toggle, so holding Alt+C flips the overlay once until one of the keys is
    /// released.
    /// </summary>
    private bool show_once = false;

    private SCharacterController character_controller;
    private SCharacterManager character_manager;
    private SAnimatorManager animator_manager;

    private void Start() {
        canvas_char_deb = Singleton.Instance.CharDebuggerUIManager.CharDebuggerCanvas;
        // Returning here skips the event subscriptions as well, and Update also bails out on the
        // null canvas.
        if (canvas_char_deb == null) {
            return;
        }
        character_controller = Singleton.Instance.CharacterController;
        character_manager = Singleton.Instance.CharacterManager;
        animator_manager = Singleton.Instance.AnimatorManager;
        // Both listeners fire on every state change, whether or not the overlay is visible.
        character_manager.CharacterStateChange.AddListener(UpdateStateText);
        character_manager.CharacterStateChange.AddListener(AddStateToQueue);

        // Capacity is only an initial size. AddStateToQueue is what keeps the count at
        // QUEUEMAXSTATES.
        state_queue = new System.Collections.Generic.Queue<String>(QUEUEMAXSTATES);

        InitializeUI();

        canvas_char_deb.enabled = false;
    }

    private void Update() {
        if (canvas_char_deb == null) {
            return;
        }
        ListenForDebuggerActivation();
        if (canvas_char_deb.enabled) {
            UpdateCharProperties();
            UpdateRaysText();
            UpdateLayersWeight();
        }
    }

    private void InitializeUI() {
        // Each named label must exist somewhere under the canvas. Otherwise the search returns
        // null and GetComponent throws a NullReferenceException.
        text_gravity = FindTransformRecursively(canvas_char_deb.transform, "Gravity").GetComponent<Text>();
        text_collider = FindTransformRecursively(canvas_char_deb.transform, "Collider").GetComponent<Text>();
        text_root_motion = FindTransformRecursively(canvas_char_deb.transform, "RootMotion").GetComponent<Text>();
        text_states = FindTransformRecursively(canvas_char_deb.transform, "States").GetComponent<Text>();
        text_state_queue = FindTransformRecursively(canvas_char_deb.transform, "StateQueue").GetComponent<Text>();
        text_rays = FindTransformRecursively(canvas_char_deb.transform, "Rays").GetComponent<Text>();
        text_layers = FindTransformRecursively(canvas_char_deb.transform, "Layers").GetComponent<Text>();
    }

    private Transform FindTransformRecursively(Transform _current, string _name) {
        // Depth-first search that tests the node before its children, returning the first match in
        // child order.
        if (_current.name == _name) {
            return _current;
        }
        for (int i = 0; i < _current.childCount; i++) {
            Transform result = FindTransformRecursively(_current.GetChild(i), _name);
            if (result != null) {
                return result;
            }
        }
        return null;
    }

    private void ListenForDebuggerActivation() {
        alt_pressed = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        c_pressed = Input.GetKey(KeyCode.C);
        // Alt+C shows or hides the overlay, once for each press of the pair.
        if (alt_pressed && c_pressed) {
            if (!show_once) {
                showing_canvas = !showing_canvas;
                canvas_char_deb.enabled = showing_canvas;
                show_once = true;
            }
        } else {
            show_once = false;
        }
    }

    private void UpdateCharProperties() {
        if (character_controller.MyRigibody.useGravity) {
            text_gravity.text = "Gravity: true";
            text_gravity.color = Color.green;
        } else {
            text_gravity.text = "Gravity: false";
            text_gravity.color = Color.red;
        }
        if (character_manager.CharacterCollidersActive) {
            text_collider.text = "Collider: true";
            text_collider.color = Color.green;
        } else {
            text_collider.text = "Collider: false";
            text_collider.color = Color.red;
        }
        if (animator_manager.GetRootMotion()) {
            text_root_motion.text = "Root motion: true";
            text_root_motion.color = Color.green;
        } else {
            text_root_motion.text = "Root motion: false";
            text_root_motion.color = Color.red;
        }
    }

    private void UpdateStateText() {
        System.Text.StringBuilder actual_state = new System.Text.StringBuilder();
        // Names come in enum declaration order and are matched to states by string. If the current
        // and previous states are the same, the first branch wins and the name shows red.
        string[] values = Enum.GetNames(typeof(SCharacterBaseState.CHARACTER_STATE));

        for (int i = 0; i < values.Length; i++) {
            if (values[i] == character_manager.ActualState.MyState.ToString()) {
                actual_state.Append("<color=#ff0000>");
                actual_state.Append(values[i]);
                actual_state.Append("</color>\n");
            } else if (character_manager.ActualState.PreviousState != null && values[i] == character_manager.ActualState.PreviousState.MyState.ToString()) {
                actual_state.Append("<color=#000000>");
                actual_state.Append(values[i]);
                actual_state.Append("</color>\n");
            } else {
                actual_state.Append("<color=#4f4f4f>");
                actual_state.Append(values[i]);
                actual_state.Append("</color>\n");
            }
        }
        text_states.text = actual_state.ToString();
    }

    private void UpdateRaysText() {
        String rayResult = String.Empty;
        for (int i = 0; i < character_controller.LevelDetector.ray_impact_tracking.Length; i++) {
            // Indices 0, 1 and 2 map to the glyphs \, l and /. Later indices, and impact values
            // other than the three tested, add nothing.
            switch (i) {
                case 0:
                    if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.NONE.ToString()) {
                        rayResult += "<color=#ffffff> \\ </color>";
                    } else if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.BOTH.ToString()) {
                        rayResult += "<color=#ff0000> \\ </color>";
                    } else if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.ONLY_BOTTOM.ToString()) {
                        rayResult += "<color=#00ff00> \\ </color>";
                    }
                    break;
                case 1:
                    if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.NONE.ToString()) {
                        rayResult += "<color=#ffffff>    l    </color>";
                    } else if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.BOTH.ToString()) {
                        rayResult += "<color=#ff0000>    l    </color>";
                    } else if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.ONLY_BOTTOM.ToString()) {
                        rayResult += "<color=#00ff00>    l    </color>";
                    }
                    break;
                case 2:
                    if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.NONE.ToString()) {
                        rayResult += "<color=#ffffff> / </color>";
                    } else if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.BOTH.ToString()) {
                        rayResult += "<color=#ff0000> / </color>";
                    } else if (character_controller.LevelDetector.ray_impact_tracking[i].ToString() == SLevelDetector.RayImpact.ONLY_BOTTOM.ToString()) {
                        rayResult += "<color=#00ff00> / </color>";
                    }
                    break;
            }
        }
        text_rays.text = rayResult;
    }

    private void UpdateLayersWeight() {
        String layerResult = String.Empty;
        for (int i = 0; i < animator_manager.GetLayerCount(); i++) {
            // Layer 0 is always shown active regardless of its weight; other layers are shown
            // active only with a positive weight.
            if (animator_manager.GetLayerWeight(i) > 0 || i == 0) {
                layerResult += "<color=#00ff00>";
            } else {
                layerResult += "<color=#707070FF>";
            }
            layerResult += animator_manager.GetLayerName(i) + "</color>\n";
        }
        text_layers.text = layerResult;
    }

    private const int QUEUEMAXSTATES = 5;
    private int state_queue_counter = 0;
    private System.Collections.Generic.Queue<String> state_queue;

    private void AddStateToQueue() {
        state_queue_counter++;
        // When full, the oldest entry is dropped, so the sixth change removes the entry numbered
        // 1.
        if (state_queue.Count == QUEUEMAXSTATES) {
            state_queue.Dequeue();
            state_queue.Enqueue(state_queue_counter.ToString() + " " + character_manager.ActualState.MyState.ToString());
        } else {
            state_queue.Enqueue(state_queue_counter.ToString() + " " + character_manager.ActualState.MyState.ToString());
        }
        UpdateStateQueue();
        // Numbers run from 1 to 99; after 99 the counter resets, so the next entry is numbered 1
        // again.
        if (state_queue_counter == 99) {
            state_queue_counter = 0;
        }
    }

    private void UpdateStateQueue() {
        String stateText = String.Empty;
        for (int i = 0; i < state_queue.Count; i++) {
            // Entries go oldest first; the newest is shown red, and earlier ones black, separated
            // by " - ".
            if (i == state_queue.Count - 1) {
                stateText += "<color=#ff0000>" + state_queue.ToArray()[i] + "</color>";
            } else {
                stateText += "<color=#000000>" + state_queue.ToArray()[i] + "</color> - ";
            }
        }
        text_state_queue.text = stateText;
    }
}
