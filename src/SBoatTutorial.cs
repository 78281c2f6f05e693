/*
 * Shows a tutorial canvas holding two hint panels in turn, PanelUnfold then PanelTrigger, both
 * found under this object in Start. Each ChangeHint call moves one step. The first call activates
 * the hidden canvas and fades in the first hint. Later calls fade the current hint out with
 * NextHint as the callback. Calls past the last hint do nothing. EndTutorial fades the current
 * hint and hides the canvas through DisableCanvas.
 */
using System.Collections.Generic;
using UnityEngine;

public class SBoatTutorial : MonoBehaviour
{
    private GameObject canvas;

    private List<AlphaTweens> hint_list = new List<AlphaTweens>();

    private AlphaTweens actual_hint;

    /// <summary>
    /// Index of the next hint to show; it stays at the list count once every hint has been shown.
    /// </summary>
    int current_hint_idx;

    private void Awake()
    {
        Singleton.Instance.BoatTutorialUI = this;
    }

    // Use this for initialization
    void Start ()
    {
        canvas = TGScriptUtils.GetFirstTransformInChildsContainingString(transform, "Canvas").gameObject;
        canvas.SetActive(false);
        //// Getting all AlphaTween
        hint_list.Add(TGScriptUtils.GetFirstTransformInChildsByName(transform, "PanelUnfold").GetComponent<AlphaTweens>());
        hint_list.Add(TGScriptUtils.GetFirstTransformInChildsByName(transform, "PanelTrigger").GetComponent<AlphaTweens>());
    }

    public void ChangeHint()
    {
        if(current_hint_idx < hint_list.Count)
        {
            if (actual_hint != null) // the canvas is already displayed
            {
                actual_hint.AlphaToTarget(0, 0.5f, 0, NextHint);
            }
            else
            {
                canvas.SetActive(true);
                NextHint();
            }
        }
    }

    void NextHint()
    {
        actual_hint = hint_list[current_hint_idx];
        actual_hint.AlphaToTarget(1, 0.5f);
        ++current_hint_idx;
    }

    public void EndTutorial()
    {
        actual_hint.AlphaToTarget(0, 0.5f, 0, DisableCanvas);
    }

    private void DisableCanvas()
    {
        canvas.SetActive(false);
    }
}
