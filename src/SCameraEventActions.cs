/*
 * Payload for camera events: the sender plus a CAM_ACTION value such as STICKY_IN or
 * INTEREST_POINT, read through ActionType.
 */
using UnityEngine;

public class SCameraEventActions : GameActions {

    #region Enums
    public enum CAM_ACTION
    {
        INVALID,
        STICKY_IN,
        STICKY_OUT,
        ENTERSPOT,
        CONVERSATION_SPOT,
        BACKSEEK_IN,
        BACKSEEK_OUT,
        ENTERSPOT_GT,
        INTEREST_POINT
    }
    #endregion

    #region Variables
    CAM_ACTION action_type;
    #endregion

    #region Constructors
    /// <summary>
    /// With only a sender, the action is INVALID.
    /// </summary>
    public SCameraEventActions(GameObject _sender) : base(_sender)
    {
        action_type = CAM_ACTION.INVALID;
    }
    public SCameraEventActions(GameObject _sender, CAM_ACTION _cam_action) : base(_sender)
    {
        action_type = _cam_action;
    }
    #endregion

    #region Accessors
    public CAM_ACTION ActionType
    {
        get
        {
            return action_type;
        }
    }
    #endregion
}
