/*
 * Base for special events started by a trigger. Entering the trigger starts the event when the
 * collider and the player state match EventType. BeginEvent and FinishEvent report the start and
 * end to SSpecialEventManager, which drives EventUpdate each frame and later calls DestroyEvent.
 * Subclasses override the virtual hooks.
 */
using UnityEngine;

public class SSpecialEventBase : MonoBehaviour {

    #region Enums
    public enum EVENTTYPE
    {
        DEFAULT,
        BOAT,
        CHARACTER
    }



    #endregion

    #region Variables
    protected EVENTTYPE event_type;
    protected bool event_active;


    #endregion

    #region Accessors
    /// <summary>
    /// Subclasses override this to choose their trigger rule; DEFAULT never begins an event.
    /// </summary>
    public virtual EVENTTYPE EventType
    {
        get
        {
            return EVENTTYPE.DEFAULT;
        }
    }
    #endregion


    #region StartUpdateFixedupdate
    /// <summary>
    /// Overrides of Start must call base.Start for InitializeEvent to run.
    /// </summary>
    public virtual void Start()
    {
        InitializeEvent();
        
    }

    public virtual void EventUpdate() { }

    public virtual void OnTriggerEnter(Collider _c) {
        switch (EventType)
        {
            case EVENTTYPE.DEFAULT:
                break;
            case EVENTTYPE.BOAT:
                // Boat events need a BoatPlayer-tagged collider while the player state is ONBOAT;
                // character events need a Player-tagged collider while the state is NORMAL.
                if (_c.CompareTag("BoatPlayer") && Singleton.Instance.PlayerStateMachine.PlayerState==SPlayerStateMachine.PLAYERSTATE.ONBOAT) {
                    BeginEvent();
                }
                break;
            case EVENTTYPE.CHARACTER:
                if (_c.CompareTag("Player") && Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL) {
                    BeginEvent();
                }
                break;
            default:
                break;
        }
    }
    #endregion


    #region events

    public virtual void InitializeEvent() { }

    public virtual void BeginEvent() {
        event_active = true;
        Singleton.Instance.SpecialEventManager.StartingEvent(this);
    }

    public virtual void FinishEvent(bool _success) {
        event_active = false;
        Singleton.Instance.SpecialEventManager.EventEnded(_success);
    }

    public virtual void DestroyEvent() { }

    #endregion
}
