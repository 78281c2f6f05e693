/*
 * Exposes parameterless methods that can be wired to UI button events. They forward to the islands
 * manager and the player state machine to create or regenerate islands and to respawn the player
 * or the boat.
 */
using UnityEngine;

public class UIHelpersButtons : MonoBehaviour
{
    void Start()
    {
    }
    
    public void CreateIsland()
    {
        Singleton.Instance.IslandsManager.CreateAll();
    }

    public void RegenerateIslands()
    {
        Singleton.Instance.IslandsManager.RegenerateAll();
    }

    public void RespawnPlayer()
    {
        // Finds the object tagged Player and respawns it on the islands through its child
        // SpawnPlayer, then tells the state machine.
        GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<SpawnPlayer>().SpawnPlayerIslands();
        Singleton.Instance.PlayerStateMachine.RespawnCharButton();
    }

    public void RespawnBoat()
    {
        Singleton.Instance.PlayerStateMachine.RespawnBoatButton();
    }

}
