/*
 * Debug overlay for trailer recording. It prints the elapsed seconds it was last given and a list
 * of filled sequence slots. Its canvas starts hidden and is shown through ShowCanvas or
 * SwitchShowCanvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SUITrailer : MonoBehaviour {

    [SerializeField]
    private Text text_seconds;

    [SerializeField]
    private Text text_cameras;



    private float float_seconds;

    private Canvas canvas;

    // Use this for initialization
	void Awake () {
        Singleton.Instance.UITrailer = this;
        canvas = GetComponentInChildren<Canvas>(true);
	}

    void Start()
    {
        // Replaces any inspector value with the first Text found below this object, inactive ones
        // included.
        text_seconds = GetComponentInChildren<Text>(true);
        // Turning the canvas on once runs the first activation of its children before it is
        // hidden.
        canvas.gameObject.SetActive(true);
        canvas.gameObject.SetActive(false);
    }

    public void ShowCanvas(bool _value)
    {
        canvas.gameObject.SetActive(_value);
    }

    public void SetFloatSeconds(ref float _seconds)
    {
        float_seconds = _seconds;
    }
	
	// Update is called once per frame
	void Update () {
	    if(text_seconds!=null)
        {
            text_seconds.text = float_seconds.ToString();
        }
	}

    public void SwitchShowCanvas()
    {
        canvas.gameObject.SetActive(!canvas.gameObject.activeInHierarchy);
    }

    public void SetTextCameras(List<StrailerSequence> _list_sequences)
    {
        string text = string.Empty;

        for (int i = 0; i < _list_sequences.Count; i++)
        {
            if(_list_sequences[i]!=null)
            {
                // A sequence object named Intro in slot 2 adds the line "Intro - Num 2".
                text += _list_sequences[i].gameObject.name + " - Num " + i; text += "\n";
            }
        }

        if(text_cameras!=null)
            text_cameras.text = text;
    }
}
