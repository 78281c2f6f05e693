/*
 * Extends Button with an OnSelected event that carries the button and fires both when it is
 * selected and when it is clicked, plus a helper that sets its label text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A concrete serializable subclass lets an event with a Selectable argument appear in the
/// Inspector.
/// </summary>
[System.Serializable]
public class SelectableEvent : UnityEvent<Selectable>
{
}

/// <summary>
/// Help to clearificate the profile code
/// </summary>
public class SoloButton : Button {

    public float AUX;
    public SelectableEvent OnSelected = new SelectableEvent();

    Text text_button;

    protected override void Awake()
    {
        base.Awake();
        // The label may sit on this object or on a child; with neither, SetButtonText does
        // nothing.
        text_button = GetComponent<Text>();
        if(text_button == null )
        {
            text_button = GetComponentInChildren<Text>();
        }
    }

    protected override void Start()
    {
        onClick.AddListener(LaunchOnselected);
        base.Start();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (OnSelected != null)
        {
            OnSelected.Invoke(this);
        }
    }

    void LaunchOnselected()
    {
        if (OnSelected != null)
        {
            OnSelected.Invoke(this);
        }
    }

    public void SetButtonText( string _text)
    {
        if (text_button != null)
        {
            text_button.text = _text;
        }
    }
}
