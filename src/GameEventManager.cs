/*
 * Central hub of typed UnityEvent channels for player, AI, sound and camera events. In Awake it
 * registers itself on the Singleton, so senders such as SPlayerEventManager can Invoke the
 * channels and listeners can subscribe to them.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameEventManager : MonoBehaviour {

    #region Variables

    public SPlayerEvent player_events;
    public SPlayerEventActions action;

    public SAiEvent ai_events;
    public SAiEventActions ai_actions;

    public SSoundEvent sound_event;
    public SSoundEventActions sound_actions;

    public SCameraEvent camera_events;





    #endregion

    #region Awake

    void Awake()
    {
        Singleton.Instance.GameEventManager = this;
    }

    #endregion

    #region Start

    void Start()
    {
    }

    #endregion
}

/// <summary>
/// Serializable UnityEvent subclasses, one per payload type, so each channel can be shown and wired
/// in the Inspector.
/// </summary>
[System.Serializable]
public class SPlayerEvent : UnityEngine.Events.UnityEvent<SPlayerEventActions>
{
}

[System.Serializable]
public class SAiEvent : UnityEngine.Events.UnityEvent<SAiEventActions>
{
}

[System.Serializable]
public class SSoundEvent : UnityEngine.Events.UnityEvent<SSoundEventActions>
{
}

[System.Serializable]
public class SCameraEvent : UnityEngine.Events.UnityEvent<SCameraEventActions>
{
}
