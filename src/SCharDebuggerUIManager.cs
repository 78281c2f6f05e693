/*
 * Registers itself as the singleton's character debugger UI manager on Awake and exposes the
 * Canvas on its own GameObject, logging an error when none is attached.
 */
using UnityEngine;

/// <summary>
/// Manages and controls all character debugger UI canvases
/// </summary>
public class SCharDebuggerUIManager : MonoBehaviour {

    [SerializeField]
    Canvas char_debugger_canvas;

    public Canvas CharDebuggerCanvas
    {
        get { return char_debugger_canvas; }
    }

    void Awake()
    {
        Singleton.Instance.CharDebuggerUIManager = this;

        if (GetComponent<Canvas>() != null)
        {
            char_debugger_canvas = GetComponent<Canvas>();
        }
        else
        {
            Debug.LogError("CharDebugger canvas not found");
        }
    }
	
}
