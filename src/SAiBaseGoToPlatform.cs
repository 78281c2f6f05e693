/*
 * State that walks the animal to a platform, then returns it to IDLE after the configured waiting
 * time. The timer starts together with the walk, so the switch happens whether or not the animal
 * has arrived. Both EnterState and SetPlatformToGo start the walk.
 */
using UnityEngine;

public class SAiBaseGoToPlatform : SAiBaseState {

    GameObject platform_go;
    Vector3 pos_to_go;
    public SAiBaseGoToPlatform()
    {
    }
    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.GO_TO_PLATFORM;
        }
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public override void EnterState()
    {
        base.EnterState();
        GoToPlatform();
    }
    public override void ExitState()
    {
        // Cancelling the timer stops a pending AfterDelay from forcing IDLE over whatever state
        // comes next.
        CancelInvoke("AfterDelay");
        base.ExitState();
    }
    void GoToPlatform()
    {
        if (platform_go != null)
        {
            pos_to_go = platform_go.transform.position;
            basic_logic.BaseMovement.GoToPosition(pos_to_go, MovementFinished);
            // The delay counts from the start of the walk, not from arrival.
            Invoke("AfterDelay", animal_data.time_waiting_in_platform);

        }
    }
    void MovementFinished()
    {

    }
    public void SetPlatformToGo(GameObject _platform)
    {
        platform_go = _platform;
        GoToPlatform();
    }

    public void AfterDelay()
    {
        basic_logic.ChangeAiState(AI_STATE.IDLE);
    }
}
