/*
 * UI button that reports a stored index when clicked: Initialize records the index and callback,
 * labels the child Text if present and hooks the child Button so a click calls the callback with
 * the index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SGodModeButtonSpawn : MonoBehaviour
{
    public int index;
    public UnityAction<int> action;

    private Button button_reference;
    private Text button_text;
    private string text_string;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// With no child Button found only the index and callback are stored and nothing is wired.
    /// </summary>
    public void Initialize(int _index, UnityAction<int> _action, string _text_button)
    {
        index = _index;
        action = _action;

        button_reference = GetComponentInChildren<Button>();
        
        if (button_reference != null)
        {
            button_text = GetComponentInChildren<Text>();

            if (button_text != null)
            {
                button_text.text = _text_button;
            }

            button_reference.onClick.AddListener(SendIndex);

        }
    }
    /// <summary>
    /// Reads index at click time, so a later change to the public field changes what is sent; with
    /// index 3 a click calls action(3).
    /// </summary>
    void SendIndex()
    {
        action(index);
    }
}
