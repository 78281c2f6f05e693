/*
 * Bench that offers to reset its island. Sitting shows the questions and autosaves unless the sit
 * was forced. Confirming with X or Num2 releases the player and hides the questions; 3 s later the
 * screen fades to black, the island is reset, the screen fades back and the game autosaves. The
 * bench returns to SIT 2 s after the reset starts. There is no input delay, but answers are
 * refused once one has been selected.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class SIOResetIslandBench : SBasicBench
{
    public override BENCH_STATES StateAfterSit
    {
        get
        {
            return BENCH_STATES.WAITING_ANSWER;
        }
    }

    public override bool HasToShowGhost
    {
        get
        {
            return true;
        }
    }
        
    protected override void CharacterSitDown(bool _from_force = false)
    {
        base.CharacterSitDown(_from_force);
        ui_questions.Show();

        if(CanSave && !_from_force)
            Singleton.Instance.SaveManager.Autosave(true);
    }

    private void ResetAnswer()
    {
        if (has_selected_answer)
            return;

        // Set before the 3 s wait, so repeated confirms during it do nothing.
        has_selected_answer = true;

        ReleasePlayer();
        
        StartCoroutine(WaitToExecResetIsland(3f));

        AfterAnswerHideQuestions();
    }

    private IEnumerator WaitToExecResetIsland(float waitTime)
    {
        yield return new WaitForSeconds( waitTime );
        ResetIsland();
    }

    private void ResetIsland()
    { 
        if (Singleton.Instance.UIFadeManager != null)
        {
            Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, ResetAfterFadeOut, BASIC_COLORS.BLACK);
        }
        else
        {
            island_parent.GetComponent<SResetIsland>().Reset();
            base.InteractWithPlayer(Singleton.Instance.CharacterManager);
        }

        // Runs on both branches, and with a fade manager it is counted from when the fade-out is
        // requested, before the reset itself runs.
        ChangeStateAfterSeconds(BENCH_STATES.SIT, 2f);
    }

    private void ResetAfterFadeOut()
    {
        island_parent.GetComponent<SResetIsland>().Reset();
        Singleton.Instance.UIFadeManager.FadeIn(1f, 1f, null, BASIC_COLORS.BLACK);
        // The autosave runs only on the faded path, after the island has been reset.
        Singleton.Instance.SaveManager.Autosave(true);
    }

    public void OnInputButtonXDown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (actual_state == BENCH_STATES.WAITING_ANSWER && !has_selected_answer)
        {
            BlockPlayer();
            // Both X and Num2 confirm through the positive button.
            ui_questions.ButtonPositive.StartLogic(ResetAnswer, ReleasePlayer, BUTTONS.BUTTON_X);
        }
    }

    public void OnInputNum2Down()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (actual_state == BENCH_STATES.WAITING_ANSWER && !has_selected_answer)
        {
            BlockPlayer();
            ui_questions.ButtonPositive.StartLogic(ResetAnswer, ReleasePlayer, BUTTONS.BUTTON_NUM_2);
        }
    }
}
