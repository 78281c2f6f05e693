/*
 * One numbered trailer shot made of a camera with an Animator, child trailer events, wife ghost
 * sequences and an optional boat waypoint group. In Start it registers itself in the trailer
 * manager's slot num_sequence, and any boat group with the boat trailer manager. StartSequence
 * enables the camera, replays its Default animation from the beginning, starts every event and the
 * wife sequences, and restarts the boat. StopSequence hides ghosts, disables the camera and stops
 * events and wife sequences. sequence_started records whether the wife sequences were ever
 * started, choosing ForceStart on the first run and ReStart afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrailerSequence : MonoBehaviour
{
    [SerializeField]
    private SGhostCharacter.GENDER gender;

    [SerializeField]
    private int num_sequence;

    [SerializeField]
    private GameObject go_camera;

    private SWifeSequence actual_player_sequence;

    private GameObject boat_sequence_GO;

    private bool sequence_started;

    private List<SWifeSequence> list_wife_sequence = new List<SWifeSequence>();

    private List<ITrailerEvent> list_events = new List<ITrailerEvent>();

    public GameObject GOCamera
    {
        get { return go_camera; }
    }

    // Use this for initialization
    void Awake()
    {
        // Collects wife sequences in children, inactive ones included.
        SWifeSequence[] wifes = GetComponentsInChildren<SWifeSequence>(true);

        for (int i = 0; i < wifes.Length; i++)
        {
            list_wife_sequence.Add(wifes[i]);
        }
    }

    void Start()
    {
        // GetComponentInChildren without true skips inactive objects, so a boat group must be
        // active at Start to be used.
        if (GetComponentInChildren<SBoatTrailerWaypointGroup>() != null)
        {
            boat_sequence_GO = GetComponentInChildren<SBoatTrailerWaypointGroup>().gameObject;
            if (boat_sequence_GO != null)
            {
                Singleton.Instance.BoatTrailerManager.SetSequenceList(boat_sequence_GO);
            }
        }

        Singleton.Instance.TrailerManager.SetSequenceAtList(num_sequence, this);
        SetCamActive(true);

        // Every component implementing ITrailerEvent on this object or its children, inactive
        // included, receives StartLogic and StopLogic.
        list_events.AddRange(GetComponentsInChildren<ITrailerEvent>(true));
    }


    void Update()
    {

    }

    public void StartSequence()
    {
        SetCamActive(true);

        go_camera.GetComponentInChildren<Animator>(true).SetBool("Play",true);
        // Layer -1 plays the first state named Default at normalized time 0, so each start replays
        // the camera animation from its beginning.
        go_camera.GetComponentInChildren<Animator>(true).Play("Default", -1, 0f);

        //do Events
        for (int i = 0; i < list_events.Count; i++)
        {
            list_events[i].StartLogic();
        }


        if (list_wife_sequence.Count > 0)
        {
            if (sequence_started)
            {
                SetEnableRendersGhost(true);
                for (int i = 0; i < list_wife_sequence.Count; i++)
                {
                    list_wife_sequence[i].ReStart();
                }

            }
            else
            {
                SetEnableRendersGhost(true);
                for (int i = 0; i < list_wife_sequence.Count; i++)
                {
                    list_wife_sequence[i].ForceStart();
                }

                sequence_started = true;
            }
        }

        if (boat_sequence_GO != null)
        {
            Singleton.Instance.BoatTrailerManager.ResetBoatPosition();
            Singleton.Instance.BoatTrailerManager.StartMoving();
        }
    }

    public void StopSequence()
    {
        SetEnableRendersGhost(false);
        SetCamActive(false);

        //do Events
        for (int i = 0; i < list_events.Count; i++)
        {
            list_events[i].StopLogic();
        }

        // Wife sequences are force-stopped only after a first ForceStart.
        if (sequence_started)
        {
            for (int i = 0; i < list_wife_sequence.Count; i++)
            {
                list_wife_sequence[i].ForceStop();
            }
        }

    }

    private void SetEnableRendersGhost(bool _value)
    {
        for (int i = 0; i < list_wife_sequence.Count; i++)
        {
            if(list_wife_sequence[i].WifeGhostSequence!=null)
            {
                foreach (Renderer item in list_wife_sequence[i].WifeGhostSequence.GetComponentsInChildren<Renderer>(true))
                {
                    item.enabled = _value;
                }
            }
        }
    }
	#region CAMERA
	public void SetCamActive(bool _value)
    {
        if (GOCamera != null)
        {
            // Each direct child is also set, so children switched off on their own follow _value;
            // deeper descendants are left as they are.
            GOCamera.gameObject.SetActive(_value);

            for (int i = 0; i < GOCamera.transform.childCount; i++)
            {
                GOCamera.transform.GetChild(i).gameObject.SetActive(_value);
            }

        }
    }
	#endregion
}
