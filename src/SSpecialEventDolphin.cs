/*
 * Boat event in which a dolphin guides the player. Once the boat enters the trigger, the dolphin
 * targets it and the distance between them is tracked each frame. Staying within 30 units for 10
 * seconds in total spawns extra dolphins and ends in success through the dolphin's callback.
 * Drifting beyond 150 units fails the event. Either way, the manager then has DestroyEvent remove
 * all the dolphins and this object.
 */
using UnityEngine;
using System.Collections.Generic;


public class SSpecialEventDolphin : SSpecialEventBase
{
    #region Variables
    public float distance;
    private GameObject target;
    [SerializeField]
    private GameObject creature;
    private SDolphinBehaviour dolphin_behaviour;
    private float total_time_passed;
    bool do_checks=false;
    List<GameObject> other_creatures = new List<GameObject>();
    int other_count = 3;

    #endregion

    #region Accessors
    public override EVENTTYPE EventType
    {
        get
        {
            return EVENTTYPE.BOAT;
        }
    }
    #endregion

    #region Udates
    public override void Start()
    {
        dolphin_behaviour = creature.GetComponent<SDolphinBehaviour>();
        dolphin_behaviour.InitializeDolphin();
        base.Start();
    }
    public override void EventUpdate()
    {
        if (target != null)
        {
            // Recomputed only once a target exists; until then the serialized value stands.
            distance = Vector3.Distance(target.transform.position, creature.transform.position);
        }
        if(do_checks) Checks();
    }


    public override void OnTriggerEnter(Collider _c)
    {
        
        // Triggers are ignored while the event runs. The base call may start the event, and only
        // then is the collider's object kept as the target, so BeginEvent sets the dolphin MOVING
        // before it has a target.
        if (event_active) return;
        else base.OnTriggerEnter(_c);
        if(event_active)
        {
            target = _c.gameObject;
            dolphin_behaviour.SetTarget(target);
        }
    }


    #endregion

    #region eventMethods
    public override void BeginEvent()
    {
        base.BeginEvent();
        do_checks = true;
        total_time_passed = 0;
        dolphin_behaviour.ChangeState(SDolphinBehaviour.STATE.MOVING);
        
    }

    public override void FinishEvent(bool _success)
    {
        base.FinishEvent(_success);
    }

    public override void DestroyEvent()
    {
        for(int i = 0; i < other_creatures.Count; i++)
        {
            Destroy(other_creatures[i]);
        }
        Destroy(creature);
        Destroy(gameObject);
    }
    #endregion

    #region methods

    void Checks()
    {

        // Beyond 30 units the dolphin idles and time stops counting without being reset. For
        // example, 6 s near, a break, then 4 s near again still succeeds.
        if (distance > 30)
        {
            dolphin_behaviour.ChangeState(SDolphinBehaviour.STATE.IDLE);
            if (distance > 150)
            {
                EventFail();
            }
        }
        else if (distance <= 30)
        {
            total_time_passed += Time.deltaTime;
            if (total_time_passed < 10)
            {
                dolphin_behaviour.ChangeState(SDolphinBehaviour.STATE.MOVING);

            }
            else
            {
                // do_checks is cleared first so that success is triggered only once.
                do_checks = false;
                CreateOtherDolphins(other_count);
                dolphin_behaviour.EventSuccessfull(EventSucces);
            }
        }
    }
    void CreateOtherDolphins(int _i)
    {
        for(int i = 0; i < _i; i++)
        {
            // Clones start 30 units behind the dolphin, each 3 units further to the right: with
            // three clones the offsets are 0, 3 and 6. LookAt makes each clone face the dolphin's
            // forward direction.
            GameObject aux=Instantiate(creature, creature.transform.position + -(creature.transform.forward * 30), creature.transform.rotation);
            aux.transform.position += aux.transform.right*3*i;
            aux.transform.LookAt(aux.transform.position + creature.transform.forward);
            aux.GetComponent<SDolphinBehaviour>().SetTarget(target);
            aux.GetComponent<SDolphinBehaviour>().ChangeState(SDolphinBehaviour.STATE.OTHER);
            other_creatures.Add(aux);

        }
    }
    void EventSucces()
    {
        FinishEvent(true);
    }

    void EventFail()
    {
        FinishEvent(false);
    }
    #endregion
}
