/*
 * Displays tutorial sentences one at a time on a fading panel, in three modes. Timed sequences
 * show each sentence for a time based on its length, fade to the next sentence, and close the
 * canvas after the last one. The final-event sequence works the same way, but after the last
 * sentence fades in it hands control to a caller's callback instead of closing. The input-driven
 * sequence keeps each sentence on screen until the named input arrives (pressed, held for three
 * seconds, or a PullManager attract event). Steps are chained through AlphaTweens completion
 * callbacks and share current_index and current_list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUITutorialText : MonoBehaviour {
    [SerializeField]
    private GameObject canvas;

    [SerializeField]
    private Text ui_text;

    [SerializeField]
    private GameObject panel;

    /// <summary>
    /// Delay before the next fade-out, recomputed from the length of each sentence before it is
    /// shown.
    /// </summary>
    private float time_showing = 2f;

    private List<string> current_list;

    private List<BUTTONTYPE> button_type_list;

    private List<string> input_name_list;

    private string current_imput_name = string.Empty;

    private int current_index = 0;

    private IEnumerator listenroutine;

    private BUTTONTYPE current_button_type;

    /// <summary>
    /// Set by the PullManager.OnAttract listener and polled by WaitForInputRoutine during EVENT
    /// steps.
    /// </summary>
    private bool HoldConditionEventBool = false;

    /// <summary>
    /// Set by GetInput when the awaited input arrives and, except in RELEASE steps, cleared again
    /// when the matching release arrives.
    /// </summary>
    private bool CorrectInputPressed = false;

    private UnityAction final_event_callback;

    private UnityAction sentences_hidden_event_callback;

    public bool ShowingTutorial { get; set; }

    /// <summary>
    /// The release input paired with the awaited one, formed by replacing "Down" with "Up".
    /// </summary>
    private string hold_antagonist = string.Empty;

    public enum BUTTONTYPE {
        HOLD,
        RELEASE,
        PRESS,
        EVENT,
        DEFAULT
    }

    void Awake() {
        Singleton.Instance.UITutorialText = this;
        // Turning the canvas on and then off lets its children initialize once while the tutorial
        // still starts hidden.
        canvas.SetActive(true);
        canvas.SetActive(false);
        ShowingTutorial = false;
    }



    // Use this for initialization
    void Start () {
	
	}

    void Update () {

    }
	

    public void ActivateTutorial(TUTORIALTYPE _tutorialtype) {
        if (ShowingTutorial) {
            // Stops the panel's running fades so a pending completion callback from the old
            // sequence cannot advance the new one.
            panel.GetComponent<AlphaTweens>().StopAllCoroutines();            
        }

        current_index = 0;
        ShowingTutorial = true;
        if (current_list != null) {
            current_list.Clear();
        }

        current_list = Singleton.Instance.TextManager.GetTutorialTextList(_tutorialtype);

        if (current_list.Count > 0) {
            canvas.SetActive(true);
            ShowPanel(current_list[0]);
        }
    }

    public void ActivateTutorial(List<string> _st) {
        if (ShowingTutorial) {
            panel.GetComponent<AlphaTweens>().StopAllCoroutines();
        }

        current_index = 0;
        ShowingTutorial = true;
        // current_list may be a list a caller passed in earlier, so Clear also empties that
        // caller's list.
        if (current_list != null) {
            current_list.Clear();
        }

        current_list = _st;

        if (current_list.Count > 0) {
            canvas.SetActive(true);
            ShowPanel(current_list[0]);
        }
    }

    /// <summary>
    /// The three lists are read in parallel by index, so they must be the same length. A shorter
    /// button or input list throws when its missing index is reached.
    /// </summary>
    public void ActivateTutorial(List<string> _st, List<BUTTONTYPE> _button, List<string> _input_name_list) {
        if (ShowingTutorial) {
            panel.GetComponent<AlphaTweens>().StopAllCoroutines();
        }

        current_index = 0;
        ShowingTutorial = true;
        if (current_list != null) {
            current_list.Clear();
        }
        if (button_type_list != null) {
            button_type_list.Clear();
        }
        if (input_name_list != null) {
            input_name_list.Clear();
        }

        current_list = _st;
        button_type_list = _button;
        input_name_list = _input_name_list;

        if (current_list.Count > 0) {
            canvas.SetActive(true);
            ShowPanel(current_list[0],button_type_list[0], input_name_list[0]);
        }
    }

    /// <summary>
    /// The last sentence does not close the panel here. After it fades in, control goes to the
    /// callback, and closing is left to the caller.
    /// </summary>
    public void ActivateTutorialLastSentenceHasEvent(List<string> _st, UnityAction _callback) {
        if (ShowingTutorial) {
            panel.GetComponent<AlphaTweens>().StopAllCoroutines();
        }
        final_event_callback = _callback;

        current_index = 0;
        ShowingTutorial = true;
        if (current_list != null) {
            current_list.Clear();
        }

        current_list = _st;
        if (current_list.Count > 0) {
            canvas.SetActive(true);
            ShowPanelWithFinalEvent(current_list[0], final_event_callback);
        }
    }

    /// <summary>
    /// Display time grows with the length of the text: 37 characters give 0.75 + 37 / 18.5 = 2.75
    /// seconds.
    /// </summary>
    private float LengthToSeconds(string _str) {
        float l = _str.Length;
        return 0.75f + (l / 18.5f);
    }

    private void ShowPanel(string _st) {
        time_showing = LengthToSeconds(_st);
        // Every sentence except the last chains to HidePanel, which waits and then fades to
        // NextPanel. The last chains to EndTutorialText, which waits and then closes the canvas.
        if (current_index < current_list.Count - 1) {
            SetText(_st);
            panel.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 2f, 0, HidePanel);
        } else {
            SetText(_st);
            panel.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 2f, 0, EndTutorialText);
        }
    }

    private void ShowPanelWithFinalEvent(string _st, UnityAction _callback) {
        time_showing = LengthToSeconds(_st);
        if (current_index < current_list.Count - 1) {
            SetText(_st);
            panel.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 0.2f, 0, HidePanelWithFinalEvent);
        } else {
            SetText(_st);
            panel.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 0.2f, 0, _callback);
        }
    }

    /// <summary>
    /// This mode has no timer. After the fade-in, ListenToImputCallback waits for the input named
    /// for this step.
    /// </summary>
    private void ShowPanel(string _st, BUTTONTYPE _b, string _inputname) {
        current_imput_name = string.Empty;
        current_imput_name = _inputname;

        current_button_type = _b;
        SetText(_st);
        if (panel.GetComponent<Animator>() != null) {
            // Restarts the panel animation from time 0 so it plays again for each step.
            panel.GetComponent<Animator>().Play("paneltutorial_anim", -1, 0f);
        }
        panel.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 0.2f, 0, ListenToImputCallback);
    }

    private void SetText(string _s) {
        ui_text.text = string.Empty;
        ui_text.text = _s;
    }

    private void NextPanel() {
        current_index++;

        ShowPanel(current_list[current_index]);
    }

    private void NextSpecialPanel() {
        current_index++;

        ShowPanel(current_list[current_index], button_type_list[current_index], input_name_list[current_index]);
    }

    /// <summary>
    /// Advances the final-event sequence. Once the index passes the last sentence, it does nothing.
    /// </summary>
    public void NextPanelFinalEventCallback() {
        current_index++;
        if (current_index < current_list.Count) {
            ShowPanelWithFinalEvent(current_list[current_index], final_event_callback);
        }
    }

    private void HidePanel() {
        panel.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 1f, time_showing, NextPanel);
    }

    private void HideSpecialPanel() {
        // The input listener is removed before the panel moves on. The next step's
        // ListenToImputCallback adds it again.
        Singleton.Instance.InputManager.OnSendInput.RemoveListener(GetInput);
        if (current_index < current_list.Count - 1) {
            panel.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 0.6f, 0, NextSpecialPanel);
        } else {
            EndSpecialTutorialText();
        }
    }

    private void HidePanelWithFinalEvent() {
        panel.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 1f, time_showing, NextPanelFinalEventCallback);
    }

    public void EndTutorialText() {
        panel.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 1f, time_showing, DeactivateCanvas);
    }

    private void EndSpecialTutorialText() {
        panel.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 0.6f, 0, DeactivateCanvas);
    }

    public void EndSpecialTutorialTextFinalEvent(UnityAction _callback) {
        sentences_hidden_event_callback = _callback;
        panel.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 0.6f, 0, DeactivateCanvasFinalEvent);
    }

    private void DeactivateCanvas() {
        ShowingTutorial = false;
        canvas.SetActive(false);
    }

    private void DeactivateCanvasFinalEvent() {
        ShowingTutorial = false;
        canvas.SetActive(false);
        if (sentences_hidden_event_callback != null) {
            sentences_hidden_event_callback();
        }
    }

    private void ListenToImputCallback() {
        // Stopping any earlier wait keeps a single routine polling the shared flags.
        if (listenroutine != null) {
            StopCoroutine(listenroutine);
            listenroutine = null;
        }
        Singleton.Instance.InputManager.OnSendInput.AddListener(GetInput);
        if (current_button_type == BUTTONTYPE.EVENT) {
            // EVENT steps also listen to PullManager.OnAttract, and HoldConditionEvent
            // unsubscribes itself after its first call.
            Singleton.Instance.PullManager.OnAttract.AddListener(HoldConditionEvent);
        }
        listenroutine = WaitForInputRoutine(current_button_type, current_imput_name);
        StartCoroutine(listenroutine);
    }

    private void GetInput(string _s) {
        if (_s == current_imput_name) {
            CorrectInputPressed = true;
            // For example, awaiting "OnInputButtonXDown" makes "OnInputButtonXUp" the input that
            // cancels a hold.
            hold_antagonist = current_imput_name.Replace("Down", "Up");
        }
        // In RELEASE steps the flag stays set once the input arrives. Other step types clear it
        // when the paired release arrives.
        if (current_button_type != BUTTONTYPE.RELEASE) {
            if (CorrectInputPressed) {
                if (_s == hold_antagonist) {
                    CorrectInputPressed = false;
                    hold_antagonist = string.Empty;
                }
            }
        }
    }

    private void HoldConditionEvent() {
        HoldConditionEventBool = true;
        Singleton.Instance.PullManager.OnAttract.RemoveListener(HoldConditionEvent);
    }

    private IEnumerator WaitForInputRoutine(BUTTONTYPE _b, string _input_name) {
        float time_holding = 0f;
        // Flags are reset on entry so an input from a previous step cannot finish this one.
        HoldConditionEventBool = false;
        bool hold_bool = false;
        CorrectInputPressed = false;
        while (true) {
            if (_b == BUTTONTYPE.EVENT) {
                if (HoldConditionEventBool) {
                    HideSpecialPanel();
                    break;
                }
            } else {
                // HOLD needs the input kept down for three seconds in a row. Any release resets
                // time_holding to 0, and the panel hides only when the summed frame times reach 3.
                if (_b == BUTTONTYPE.HOLD) {            
                    if (CorrectInputPressed) {
                        hold_bool = true;
                    }
                    if (hold_bool) {
                        if (!CorrectInputPressed) {
                            hold_bool = false;
                            time_holding = 0f;
                        } else {
                            time_holding += Time.deltaTime;
                            if (time_holding >= 3f) {
                                HideSpecialPanel();
                                break;
                            }
                        }
                    }
                } else {
                    // PRESS, RELEASE and DEFAULT steps all finish on the first matching input.
                    if (CorrectInputPressed) {
                        HideSpecialPanel();
                        break;
                    }                
                }
            }
            // Checks the conditions once per frame.
            yield return null;
        }
    }

}
