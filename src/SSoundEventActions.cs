/*
 * Payload for sound events: the sender, a SOUND_ACTIONS value, the world position, the volume and
 * an importance value, read back through the getters.
 */
using UnityEngine;

public class SSoundEventActions : GameActions {
    public enum SOUND_ACTIONS
    {
        INVALID,
        SOUND
    }

    SOUND_ACTIONS action_type = SOUND_ACTIONS.INVALID;
    Vector3 sound_position;
    float importance;
    float volume;

    /// <summary>
    /// Only the sender is set; the action is INVALID, and position, volume and importance keep
    /// their zero defaults.
    /// </summary>
    public SSoundEventActions(GameObject _sender) : base(_sender)
    {
        action_type = SOUND_ACTIONS.INVALID;
    }

    /// <summary>
    /// SPlayerEventManager's footsteps use this constructor with importance 80.
    /// </summary>
    public SSoundEventActions(GameObject _sender, SOUND_ACTIONS _action, Vector3 _sound_pos,float _volume,float _importance) : base(_sender)
    {
        action_type = _action;
        sound_position = _sound_pos;
        volume = _volume;
        importance = _importance;
    }

    #region getters

    public SOUND_ACTIONS ActionType
    {
        get
        {
            return action_type;
        }
    }

    public Vector3 SoundPosition
    {
        get
        {
            return sound_position;
        }
    }

    public float SoundVolume
    {
        get
        {
            return volume;
        }
    }

    public float Importance
    {
        get
        {
            return importance;
        }
    }



    #endregion

}
