/*
 * Tracks objects of interest inside this trigger and hands the closest one to listeners.
 * OnTriggerEnter admits objects at nearly the same height whose type is in interests_list and
 * whose carried asset matches the animal's asset_fruit, and OnTriggerExit removes them. While
 * focused_on_something is false, Update picks the nearest interactable one; in PATROL, IDLE or
 * FOLLOW_PLAYER it claims it, raises OnClosesObjectChangedEvent and sets the focus flag, which
 * stops further picks. Entering creatures that follow the player also make this creature join
 * their queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ClosestGameObjectEvent : UnityEvent<GameObject>
{

}

public class SAIObjectDetection : MonoBehaviour
{
    public List<SAIObjectOfInterestBase.OBJECTTYPE> interests_list = new List<SAIObjectOfInterestBase.OBJECTTYPE>();
    /// <summary>
    /// Set when an object is handed out; Update stops searching while it is true, and nothing in
    /// this class clears it.
    /// </summary>
    public bool focused_on_something;

    public SAIBaseLogic base_logic;

    public ClosestGameObjectEvent OnClosesObjectChangedEvent = new ClosestGameObjectEvent();

    private List<GameObject> objects_in_range = new List<GameObject>();

    private GameObject closest_object;
    /// <summary>
    /// Largest vertical gap, in units, between this object and an entering object for the object to
    /// be tracked.
    /// </summary>
    private float y_detection_offset = 0.25f;
    private SAIAnimalQueueBehaviour queue_behaviour;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(!focused_on_something)
        {
            UpdateClosestObject();
        }
    }

    /// <summary>
    /// closest_object persists between calls and is only replaced by a strictly nearer object; it
    /// is never cleared here, even when it leaves range, though the final check requires it to be
    /// interactable before it is handed out.
    /// </summary>
    private void UpdateClosestObject()
    {
        for (int i = 0; i < objects_in_range.Count; i++)
        {
            if(objects_in_range[i] == null)
            {
                continue;
            }

            // Non-interactable objects are skipped, such as ones already claimed by another
            // detector or still in their cooldown.
            if (!objects_in_range[i].GetComponent<SAIObjectOfInterestBase>().AiInteractable)
                continue;

            if (closest_object == null)
                closest_object = objects_in_range[i];

            if (Vector3.Distance(transform.position, objects_in_range[i].transform.position) < Vector3.Distance(this.transform.position, closest_object.transform.position) && closest_object != objects_in_range[i])
            {
                closest_object = objects_in_range[i];
            }
        }

        if(base_logic != null)
        {
            if(base_logic.CurrentState.MyState == SAiBaseState.AI_STATE.PATROL || base_logic.CurrentState.MyState == SAiBaseState.AI_STATE.IDLE || base_logic.CurrentState.MyState == SAiBaseState.AI_STATE.FOLLOW_PLAYER)
            if (!focused_on_something && closest_object != null && closest_object.GetComponent<SAIObjectOfInterestBase>().AiInteractable)
            {
                // Marking the object non-interactable before invoking claims it, so that other
                // detectors skip it.
                closest_object.GetComponent<SAIObjectOfInterestBase>().AiInteractable = false;
                OnClosesObjectChangedEvent.Invoke(closest_object);
                focused_on_something = true;
            }
        }

        // Destroyed objects compare equal to null under Unity's overloaded ==, so they are pruned
        // here after the loop has skipped them.
        if (objects_in_range.Contains(null))
        {
            objects_in_range.RemoveAll(GameObject => GameObject == null);
        }
    }

    void OnTriggerEnter(Collider _other)
    {
        if (_other.GetComponent<SAIObjectOfInterestBase>() != null)
        {
            if(Mathf.Abs(_other.transform.position.y - this.transform.position.y) <= y_detection_offset)
            {
                for (int i = 0; i < interests_list.Count; i++)
                {
                    if (_other.GetComponent<SAIObjectOfInterestBase>().MyType == interests_list[i])
                    {
                        // Needs IOCarriableObject on the object and SAIBasicAnimal on base_logic's
                        // object; the contains check adds the object only once, even when its type
                        // matches several interests_list entries.
                        bool favorite_fruit = _other.GetComponent<IOCarriableObject>().AssetObj == base_logic.GetComponent<SAIBasicAnimal>().asset_fruit;

                        if (!objects_in_range.Contains(_other.gameObject) && favorite_fruit)
                        {
                            objects_in_range.Add(_other.gameObject);
                        }
                    }
                }
            }
        }

        // The entering object needs SAIAnimalQueueBehaviour and SAIBaseLogic in its children and
        // must be following the player; this creature's queue component, cached on first use, then
        // joins unless it is already queued.
        if (_other.GetComponentInChildren<SAIAnimalQueueBehaviour>() == null)
            return;

        if (_other.GetComponentInChildren<SAIBaseLogic>().CurrentState.MyState != SAiBaseState.AI_STATE.FOLLOW_PLAYER)
            return;

        if (queue_behaviour == null)
        {
            queue_behaviour = base_logic.GetComponent<SAIAnimalQueueBehaviour>();
        }

        if (!queue_behaviour.InQueue)
        {
            queue_behaviour.JoinQueue();
        }
    }

    void OnTriggerExit(Collider _other)
    {
        if(_other.GetComponent<SAIObjectOfInterestBase>() != null)
        {
            if (objects_in_range.Contains(_other.gameObject))
            {
                objects_in_range.Remove(_other.gameObject);
            }
        }
    }
}
