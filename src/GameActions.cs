/*
 * Base payload for game events: it stores the GameObject that sent the event, set once by the
 * constructor and exposed read-only through Sender.
 */
using UnityEngine;


[System.Serializable]
public class GameActions {

    #region Variables

    #region Serialized variables
    [SerializeField]
    private GameObject sender;
    #endregion
    #endregion

    #region Constructors
    public GameActions(GameObject _obj_sender) {
        sender = _obj_sender;
    }
    #endregion

    #region Accessors
    public GameObject Sender {
        get {
            return this.sender;
        }
    }
    #endregion
}
