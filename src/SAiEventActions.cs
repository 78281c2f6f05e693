/*
 * Payload for AI events: the sender from GameActions plus an AI_ACTIONS value, read back through
 * ActionType. The single-argument constructor leaves the value at INVALID.
 */
using UnityEngine;

public class SAiEventActions : GameActions {

    #region Enums
    public enum AI_ACTIONS
    {
        INVALID,
        ATTACK
    }
    #endregion

    #region Variables
    AI_ACTIONS action_type;

    #endregion

    #region Constructors
    public SAiEventActions(GameObject _sender) : base(_sender)
    {
        action_type = AI_ACTIONS.INVALID;
    }
    public SAiEventActions(GameObject _sender, AI_ACTIONS _action) : base(_sender)
    {
        action_type = _action;
    }
    #endregion

    #region Accessors
    public AI_ACTIONS ActionType
    {
        get
        {
            return action_type;
        }
    }
    #endregion

    #region Methods
    #endregion
}
