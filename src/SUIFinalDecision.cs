/*
 * Final decision question screen that registers itself on the singleton in the bench or boat slot,
 * according to my_type. In mirror mode the question follows the mirror character and the answer
 * follows the player character. Show rechecks this and fades the answer in after the panel.
 */
using UnityEngine;

public class SUIFinalDecision : SUIBasicQuestion
{

    public enum TYPE_FINAL_DECISION
    {
        BENCH,
        BOAT,
    }

    [SerializeField]
    TYPE_FINAL_DECISION my_type;

    public override void Awake()
    {
        base.Awake();
        if(my_type == TYPE_FINAL_DECISION.BENCH)
        {
            Singleton.Instance.UIFinalDecisionBench = this;
        }
        else
        {
            Singleton.Instance.UIFinalDecisionBoat = this;

        }
    }

    /// <summary>
    /// Overrides Start without calling the base, so panel_follow_target does not start following
    /// here.
    /// </summary>
    public override void Start()
    {
        CheckMirror();
    }

    void CheckMirror()
    {
        if (Singleton.Instance.MirrorManager.IsInMirrorMode)
        {
            question_ui.StartFollowing(Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.GOCharacterMesh, false);
            answer_ui.StartFollowing(Singleton.Instance.CharacterController.GOCharacterMesh, false);
        }
    }

    public override void Show()
    {
        CheckMirror();
        canvas_go.SetActive(true);
        panel_alpha.FromAlphatoTarget(0, 1, 1, 0, null);
        FitAllText();
        answer_ui.GetComponent<AlphaTweens>().ForceValue(0);
        // The answer starts at 0 and fades to 1 over one second after a two-second delay.
        answer_ui.GetComponent<AlphaTweens>().AlphaToTarget(1, 1, 2, null);
    }
}
