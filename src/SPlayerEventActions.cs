/*
 * Payload for player events: the sender, a PLAYER_ACTIONS value and a scare amount. Each is fixed
 * by the chosen constructor and read back through the accessors.
 */
using UnityEngine;

public class SPlayerEventActions : GameActions {

    #region Enums
    public enum PLAYER_ACTIONS
    {
        INVALID,
        JUMP,
        SHOOT,
        SCARE,
        MODIFY_VISIBILITY,
        HIDE
    }
    #endregion

    #region Variables
    [SerializeField]
    PLAYER_ACTIONS action_type;
    /// <summary>
    /// Set only by the three-argument constructor, which SPlayerEventManager.PlayerAttack uses for
    /// SCARE; the other constructors leave it at 0.
    /// </summary>
    float scare_amount;
    #endregion

    #region Constructors
    public SPlayerEventActions(GameObject _sender) : base(_sender)
    {
        action_type = PLAYER_ACTIONS.INVALID;
    }
    public SPlayerEventActions(GameObject _sender, PLAYER_ACTIONS _action) : base(_sender)
    {
        action_type = _action;
    }
    public SPlayerEventActions(GameObject _sender, PLAYER_ACTIONS _action, float _scare_amount) : base(_sender)
    {
        action_type = _action;
        scare_amount = _scare_amount;
    }
    #endregion

    #region Accessors
    public PLAYER_ACTIONS ActionType
    {
        get
        {
            return action_type;
        }
    }
    public float ScareAmount
    {
        get
        {
            return scare_amount;
        }
    }
    #endregion
}
