using UnityEngine;
using UnityEngine.Events;

public class SMirrorInstructionSystemTest : MonoBehaviour
{
    Transform pos1;
    Transform pos2;
    Transform pos3;
	// Use this for initialization
	void Start () {
        // Needs children named pos1, pos2 and pos3. A missing one makes StartInstructions throw on
        // .position.
        pos1 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "pos1");
        pos2 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "pos2");
        pos3 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "pos3");
    }

    public void StartInstructions()
    {
        // The collider is switched off so the sequence can't be triggered twice. It is not turned
        // back on here.
        transform.GetComponent<Collider>().enabled = false;

        Singleton.Instance.MirrorInstructionSystem.MoveTo(pos1.position, 5.0f, 0.0f);
        Singleton.Instance.MirrorInstructionSystem.MoveTo(pos2.position, 5.0f, 0.0f);
        Singleton.Instance.MirrorInstructionSystem.MoveTo(pos3.position, 5.0f, 0.0f);
        
        // Moves are issued pos1, pos2, pos3 before this call. BackToNormal is passed as the
        // callback that restores the mirror character's NORMAL state.
        Singleton.Instance.MirrorInstructionSystem.StartExecutions(BackToNormal, 0.0f);
    }

    void BackToNormal()
    {
        Singleton.Instance.MirrorManager.MirrorCharacter.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }

}
