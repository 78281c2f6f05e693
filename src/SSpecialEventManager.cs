/*
 * Scene-wide owner of the running special event. It registers on the Singleton in Awake, sorts its
 * event prefabs by type in Start, and calls the current event's EventUpdate every frame. When the
 * event ends, it has the event destroy itself.
 */
using UnityEngine;
using System.Collections.Generic;



public class SSpecialEventManager : MonoBehaviour
{
    #region Variables
    public List<GameObject> events = new List<GameObject>();
    SSpecialEventBase curren_event;
    bool event_active;

    //Lists classified by controller
    List<GameObject> boat_event_prefabs = new List<GameObject>();
    List<GameObject> character_event_prefabs = new List<GameObject>();

    #endregion


    #region UnityMethods
    void Awake()
    {
        Singleton.Instance.SpecialEventManager = this;
    }
    void Start() 
    {
        GetAllEvents();
    }
    void Update() 
    {
        if(curren_event!=null) curren_event.EventUpdate();
    }
    #endregion

    #region LogicMethods

    /// <summary>
    /// Replaces any current event; events call this from BeginEvent.
    /// </summary>
    public void StartingEvent(SSpecialEventBase _specialevent)
    {
        event_active = true;
        curren_event = _specialevent;
    }

    /// <summary>
    /// Requires a current event; its DestroyEvent runs before the reference is cleared.
    /// </summary>
    public void EventEnded(bool _success)
    {
        curren_event.DestroyEvent();
        event_active = false;
        curren_event = null;
    }

    void GetAllEvents()
    {
        boat_event_prefabs.Clear();
        character_event_prefabs.Clear();
        for(int i = 0; i < events.Count; i++)
        {
            // Each prefab needs an SSpecialEventBase component; DEFAULT events join neither list.
            if (events[i].GetComponent<SSpecialEventBase>().EventType == SSpecialEventBase.EVENTTYPE.BOAT) boat_event_prefabs.Add(events[i]);
            else if (events[i].GetComponent<SSpecialEventBase>().EventType == SSpecialEventBase.EVENTTYPE.CHARACTER) character_event_prefabs.Add(events[i]);
        }
    }

    GameObject ChooseEvent(SSpecialEventBase.EVENTTYPE _type)
    {
        if (_type == SSpecialEventBase.EVENTTYPE.BOAT)
        {
            // Random.Range with ints excludes the upper bound, so every index it returns is valid;
            // an empty list makes the indexing throw.
            int aux = Random.Range(0, boat_event_prefabs.Count);
            return boat_event_prefabs[aux];
        }
        else if (_type == SSpecialEventBase.EVENTTYPE.CHARACTER)
        {
            int aux = Random.Range(0, character_event_prefabs.Count);
            return character_event_prefabs[aux];
        }
        return null;
    }
    void CreateEvent(Vector3 _pos, SSpecialEventBase.EVENTTYPE _type)
    {

    }

    #endregion
}
