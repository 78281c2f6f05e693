/*
 * Lets number keys 0 to 9 start trailer sequences and times them. Sequences register in a 50-slot
 * list by their own number. Pressing a digit whose slot is filled stops every registered sequence,
 * starts that one and resets the timer. The timer then grows by deltaTime each frame and is pushed
 * to the trailer UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class STrailerManager : MonoBehaviour
{
    [SerializeField]
    private StrailerSequence trailer_sequence;

    private StrailerSequence actual_trailer_sequence;

    private Camera cam_trailer;

    private float seconds_elapsed;

    private bool sequence_started;

    private bool is_in_trailer_mode;

    public Camera CamTrailer
    {
        get { return cam_trailer; }
    }

    public bool IsInTrailerMode
    {
        get { return is_in_trailer_mode; }
    }

    private List<StrailerSequence> list_trailer_sequences = new List<StrailerSequence>();

    private void Awake()
    {
        Singleton.Instance.TrailerManager = this;

        // Pre-filled with 50 nulls so SetSequenceAtList can assign by index; an index of 50 or
        // more throws.
        for (int i = 0; i < 50; i++)
        {
            list_trailer_sequences.Add(null);
        }
    }

    public void SetSequenceAtList(int _index_to_assign, StrailerSequence _sequence)
    {
        list_trailer_sequences[_index_to_assign] = _sequence;
    }

    // Use this for initialization
    void Start()
    {
        cam_trailer = GetComponentInChildren<Camera>(true);

        Singleton.Instance.UITrailer.SetFloatSeconds(ref seconds_elapsed);

        // Alpha0 to Alpha9 are consecutive KeyCode values, so list position i holds the key for
        // digit i and maps to slot i; slots 10 to 49 get no key.
        for (int i = (int)KeyCode.Alpha0; i < (int)KeyCode.Alpha9 + 1; i++)
        {
            list_keycode_nums.Add((KeyCode)i);
        }

        // The short wait lets sequences that register in their own Start fill their slots before
        // the list is shown.
        StartCoroutine(SendListSequencesToUI());

        SetActiveAllCameras(false);
    }

    IEnumerator SendListSequencesToUI()
    {
        yield return new WaitForSeconds(0.1f);
        Singleton.Instance.UITrailer.SetTextCameras(list_trailer_sequences);
    }

    private List<KeyCode> list_keycode_nums = new List<KeyCode>();
    // Update is called once per frame
    void Update()
    {
	    for (int i = 0; i < list_keycode_nums.Count; i++) 
	    {
	        if(Input.GetKeyDown(list_keycode_nums[i]) && list_trailer_sequences[i]!=null)
	        {
                // Stops all sequences, including the chosen one, so it always starts from a
                // stopped state.
                ResetPreviousSequences();
                list_trailer_sequences[i].StartSequence();
                actual_trailer_sequence = list_trailer_sequences[i];
                sequence_started = true;
                seconds_elapsed = 0;
	        }
	    }

	    if (sequence_started)
	    {
            seconds_elapsed += Time.deltaTime;
            // SetFloatSeconds copies the value, so it is sent again each frame.
            Singleton.Instance.UITrailer.SetFloatSeconds(ref seconds_elapsed);
	        
	    }
    }

    private void SetActiveAllCameras(bool _value)
    {
        for (int i = 0; i < list_trailer_sequences.Count; i++)
        {
            if(list_trailer_sequences[i]!=null)
                list_trailer_sequences[i].SetCamActive(_value);
        }
    }

    private void ResetPreviousSequences()
    {
        for (int i = 0; i < list_trailer_sequences.Count; i++)
        {
            if (list_trailer_sequences[i] != null)
                list_trailer_sequences[i].StopSequence();
        }
    }
}
