/*
 * Drives the boat by itself for a set time after it enters the AUTOSAIL state. Entering the state
 * unfolds the sail, centres the steering, holds full throttle and starts one timing coroutine on
 * the navigation component. A plain run posts the dock sound and clears the archipelago music. A
 * final run also schedules the barrier fade and a timed turn. Both of these end by leaving
 * auto-sail mode, switching to sailing and invoking OnFinishAutosail. A final-island run instead
 * waits for the white credits and then rolls them.
 */
using System.Collections;
using UnityEngine;

public class SAutoSail : SBoatState {
    private SBoatManager sboat_manager;
    private SBoatNavigation boat_navigation;
    private bool is_final_sail = false;
    private bool is_final_island_sail = false;
    /// <summary>
    /// Sets how many seconds the sail coroutine lasts. ModifyTimeAutosail changes it, and the
    /// coroutine reads it when its last wait begins.
    /// </summary>
    float time_autosail = 10f;
    IEnumerator auto_sail_coroutine;
    IEnumerator barrier_fade_routine;

    /// <summary>
    /// Both references are fetched once here, so the boat manager must already be registered in
    /// Singleton when this state is built.
    /// </summary>
    public SAutoSail() {
        sboat_manager = Singleton.Instance.BoatManager;
        boat_navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
    }

    public bool IsFinalIslandSail { set { is_final_island_sail = value; } }

    public override SBoatState.BOATSTATE MyState {
        get {
            return SBoatState.BOATSTATE.AUTOSAIL;
        }
    }

    public override void OnChangeState() {
        base.OnChangeState();
        sboat_manager.Boat_State = MyState;

        if (sboat_manager.GetComponent<SBoatAnimatorManager>() != null) {
            sboat_manager.GetComponent<SBoatAnimatorManager>().PlayBoatIdle(false);
        }

        ResetState();
    }

    public void ResetState() {
        boat_navigation.DoUnfoldSail();
        boat_navigation.CustomInputLeftStick = 0f;
        boat_navigation.CustomInputRightTrigger = 1f;
        // A running sail coroutine is stopped first, so re-entering the state restarts the timer
        // instead of leaving two timers running.
        if (auto_sail_coroutine != null) {
            boat_navigation.StopCoroutine(auto_sail_coroutine);
            auto_sail_coroutine = null;
        }
        if (is_final_island_sail) {
            auto_sail_coroutine = EndCreditsSail();
        }
        else {
            auto_sail_coroutine = TimeUntilSceneChange();
        }
        // The coroutine is started on the navigation component, the same one that stops it above.
        // is_final_sail is read only when the coroutine begins to run.
        boat_navigation.StartCoroutine(auto_sail_coroutine);
    }
    public void ModifyTimeAutosail(float _new_value) {
        time_autosail = _new_value;
    }

    /// <summary>
    /// Applies the end-sail top speed whatever value is passed. The flag only decides which branch
    /// the next started coroutine takes.
    /// </summary>
    public void SetFinalSail(bool _new_value) {
        boat_navigation.ForwardMaxSpeed = sboat_manager.MaxSpeedEndSail;
        is_final_sail = _new_value;
    }

    private IEnumerator TimeUntilSceneChange() {
        if (is_final_sail) {
            if (barrier_fade_routine != null) {
                sboat_manager.StopCoroutine(barrier_fade_routine);
            }
            barrier_fade_routine = TimeUntilBarrierFade();
            sboat_manager.StartCoroutine(barrier_fade_routine);
            yield return new WaitForSeconds(sboat_manager.TimeUntilBoatTurns);
            boat_navigation.CustomInputLeftStick = sboat_manager.TurnAmount;
            yield return new WaitForSeconds(sboat_manager.TimeTurning);
            boat_navigation.CustomInputLeftStick = 0f;
            // Waits out the rest of time_autosail. For example, 10 s in total, with 3 s before
            // turning and 2 s of turning, leaves 5 s.
            yield return new WaitForSeconds(time_autosail - (sboat_manager.TimeUntilBoatTurns + sboat_manager.TimeTurning));
            // Cleared so that a later auto-sail takes the plain branch unless SetFinalSail is
            // called again.
            is_final_sail = false;
        }
        else {
            LaunchEventDockToNewArch();
            yield return new WaitForSeconds(time_autosail);
        }
        Singleton.Instance.BoatManager.GetBoatNavigation().AutoSailMode(false);
        Singleton.Instance.BoatManager.ChangeState(sboat_manager.SailingState);
        //If OnFinishAutosail is suscribed any function..
        if (Singleton.Instance.BoatManager.OnFinishAutosail != null) {
            Singleton.Instance.BoatManager.OnFinishAutosail.Invoke();
        }
    }

    private void LaunchEventDockToNewArch() {
        AkSoundEngine.PostEvent("EDock_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString(), Singleton.Instance.BoatManager.gameObject);
        // This also stores "None" in the saved audio data for the current archipelago.
        Singleton.Instance.AudioManager.SetActualArchipelagoState("None");
    }

    private IEnumerator EndCreditsSail() {
        yield return new WaitForSeconds(time_autosail);
        // This path never switches back to sailing. It ends by starting the credit roll once the
        // final island reports its white credits finished.
        yield return new WaitUntil(() => Singleton.Instance.FinalIsland.WhiteCreditsFinished);
        Singleton.Instance.CreditsManager.StartRollUpCredits();
    }
    private IEnumerator TimeUntilBarrierFade() {
        yield return new WaitForSeconds(sboat_manager.TimeUntilBarrierFade);
        Singleton.Instance.MirrorManager.ActualMirrorPuzzle.FadeOutBarrier();
    }
}
