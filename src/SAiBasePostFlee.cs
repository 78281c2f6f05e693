/*
 * Rest state entered after fleeing. Entering raises the rest flag and subscribes to the anim
 * manager's rest-finished event. When that event fires while this state is still current, the
 * animal shows a happy emoji and moves to PATROL.
 */
using UnityEngine;
public class SAiBasePostFlee : SAiBaseState {
    public SAiBasePostFlee()
    {
    }
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.POST_FLEE;
        }
    }
    public override void EnterState()
    {
        basic_logic.AnimManager.SetRestBool(true);
        // Each entry adds another listener, and they are removed only when a rest completes in
        // this state.
        basic_logic.AnimManager.OnRestFinished.AddListener(RestFinished);
        base.EnterState();
    }
    void RestFinished()
    {
        // A listener can outlive the state, so calls that arrive after leaving are ignored.
        if (basic_logic.CurrentState == this)
        {
            Singleton.Instance.SpeechBubbleManager.ShowEmoji("Happy", transform.parent.GetComponentInChildren<SkinnedMeshRenderer>().gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE);
            basic_logic.ChangeAiState(AI_STATE.PATROL);
            // This clears every listener on the event, not just this one, and it runs after the
            // switch to PATROL.
            basic_logic.AnimManager.OnRestFinished.RemoveAllListeners();
        }
    }
    public override void ExitState()
    {
     
        base.ExitState();

        basic_logic.AnimManager.SetRestBool(false);
    }
}
