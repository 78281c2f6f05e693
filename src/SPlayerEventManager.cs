/*
 * Turns player animation and gameplay calls into payloads on the GameEventManager channels: SCARE
 * and HIDE go to player_events, and footsteps go to sound_event. It also implements IAiEvents to
 * receive AI events aimed at the player.
 */
using UnityEngine;

public class SPlayerEventManager : MonoBehaviour,IAiEvents {

    void Start() {
    }

    void Update() {
    }

    //Called by an Animation event.Better for syncronic with sound events.
    public void PlayerAttack(float _scare_amount) {
        // The scare amount from the animation event travels in the payload's ScareAmount.
        SPlayerEventActions action = new SPlayerEventActions(gameObject, SPlayerEventActions.PLAYER_ACTIONS.SCARE, _scare_amount);
        Singleton.Instance.GameEventManager.player_events.Invoke(action);
    }

    /// <summary>
    /// Footsteps are broadcast only in the CROUCH or NORMAL states. Both use the given volume, the
    /// player's position and importance 80; any other state sends nothing.
    /// </summary>
    public void StepEvent(float _volume) {
        if(Singleton.Instance.CharacterManager.ActualState.MyState==SCharacterBaseState.CHARACTER_STATE.CROUCH) {
             SSoundEventActions sound_actions = new SSoundEventActions(gameObject, SSoundEventActions.SOUND_ACTIONS.SOUND, gameObject.transform.position,_volume, 80);
            Singleton.Instance.GameEventManager.sound_event.Invoke(sound_actions);
        }else if(Singleton.Instance.CharacterManager.ActualState.MyState==SCharacterBaseState.CHARACTER_STATE.NORMAL) {
            SSoundEventActions sound_actions = new SSoundEventActions(gameObject, SSoundEventActions.SOUND_ACTIONS.SOUND, gameObject.transform.position, _volume, 80);
            Singleton.Instance.GameEventManager.sound_event.Invoke(sound_actions);
        }
    }

    public void SendHideEvent() {
        SPlayerEventActions action = new SPlayerEventActions(gameObject, SPlayerEventActions.PLAYER_ACTIONS.HIDE);
        Singleton.Instance.GameEventManager.player_events.Invoke(action);
    }

    //Receive actions from other managers that affect the player
    public void ReceiveAiEvent(SAiEventActions _aiaction) {
        if (_aiaction.ActionType == SAiEventActions.AI_ACTIONS.ATTACK) {
        }
    }
}
