/*
 * UI button for a god-mode command: it holds a label and a click action, and on SetAsOther copies
 * both from another button, writes the label into a child Text and registers the action on a child
 * Button. Labels built from a command take the form "name - key", for example "Heal - F1".
 * Initialize and the constructors only store the label and action; wiring to the UI happens only
 * through InitializeLogic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SGodModeButton : MonoBehaviour
{
    [SerializeField]
    public UnityAction button_action;

    private Button button_reference;
    private Text button_text;
    private string text_string;

    public SGodModeButton(GodModeCommand _command)
    {
        text_string = _command.name_command + " - " + _command.key.ToString();
        button_action = _command.action;
    }

    public SGodModeButton(string _text_string, UnityAction _action)
    {
        text_string = _text_string;
        button_action = _action;
    }

    public void Initialize(GodModeCommand _command)
    {
        text_string = _command.name_command + " - " + _command.key.ToString();
        button_action = _command.action;
    }

    /// <summary>
    /// Copies the other button's label and action, then wires them to this object's child Button
    /// and Text.
    /// </summary>
    public void SetAsOther(SGodModeButton _other)
    {
        text_string = _other.text_string;
        button_action = _other.button_action;
        InitializeLogic();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Does nothing if no child Button is found. AddListener keeps earlier listeners, so each call
    /// adds the action again alongside any already registered.
    /// </summary>
    void InitializeLogic()
    {
        button_reference = GetComponentInChildren<Button>();
        
        if (button_reference != null)
        {
            button_text = GetComponentInChildren<Text>();
            button_text.text = text_string;
            button_reference.onClick.AddListener(button_action);
        }
    }
}
