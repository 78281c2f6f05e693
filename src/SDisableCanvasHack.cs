/*
 * On alternate calls, moves every child canvas, inactive ones included, off the main display
 * (index 1) and back (index 0); a singleton reference lets other code toggle it.
 */
using UnityEngine;

public class SDisableCanvasHack : MonoBehaviour {

    private Canvas[] canvas_array;

    private bool showing_canvas = true;

    private void Awake()
    {
        Singleton.Instance.CanvasHack = this;
    }

    // Use this for initialization
    void Start () {
        canvas_array = GetComponentsInChildren<Canvas>(true);
    }

    public void ToggleCanvasHack()
    {
        // With no canvases found, the toggle logs an error and leaves showing_canvas unchanged.
        if (canvas_array.Length == 0)
        {
            Debug.LogError("Canvas not initialised");
            return;
        }
        if (showing_canvas)
        {
            showing_canvas = false;
            for (int i = 0; i < canvas_array.Length; i++)
            {
                canvas_array[i].targetDisplay = 1;
            }
        }else if (!showing_canvas)
        {
            showing_canvas = true;
            for (int i = 0; i < canvas_array.Length; i++)
            {
                canvas_array[i].targetDisplay = 0;
            }
        }
    }
}
