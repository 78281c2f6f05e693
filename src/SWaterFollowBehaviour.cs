/*
 * Keeps this object under the player on the horizontal plane by copying x and z every frame while
 * keeping its own height. The followed transform is the character in the NORMAL state or the boat
 * in the ONBOAT state, and it is re-chosen whenever the player state machine reports a change; any
 * other state keeps the previous target.
 */
using UnityEngine;

public class SWaterFollowBehaviour : MonoBehaviour 
{
    Transform player;

    // Use this for initialization
    void Start () 
	{
        SetBoatOrPlayer();
        Singleton.Instance.PlayerStateMachine.OnChangePlayerState.AddListener(SetBoatOrPlayer);
    }

    // Update is called once per frame
    void Update () 
	{
        FollowPlayer();
    }

    void FollowPlayer()
    {
        transform.position = new Vector3 (player.position.x, transform.position.y, player.position.z);
    }

    void SetBoatOrPlayer ()
    {
        switch (Singleton.Instance.PlayerStateMachine.PlayerState)
        {
            case SPlayerStateMachine.PLAYERSTATE.NORMAL:
                player = Singleton.Instance.CharacterController.transform;
                break;

            case SPlayerStateMachine.PLAYERSTATE.ONBOAT:
                player = Singleton.Instance.BoatManager.GetBoatGO().transform;
                break;
        }
        
    }
}
