/*
 * Controls the two main menu figures. SetSailorAndLover shows the male or female model of the
 * sailor and of the lover according to the character selection, then sets the sailor animator's
 * flag. MoveWife fires the lover's move trigger and, after a short delay, the sailor's, through a
 * coroutine that a repeated call restarts.
 */
using UnityEngine;
using System.Collections;

public class SMainMenuCharactersAnimatorManager : MonoBehaviour {

    [SerializeField]
    GameObject sailor_go;

    [SerializeField]
    GameObject sailor_go_male;
    [SerializeField]
    GameObject sailor_go_female;

    [SerializeField]
    GameObject lover_go;

    [SerializeField]
    GameObject lover_go_male;
    [SerializeField]
    GameObject lover_go_female;

    [SerializeField]
    Animator sailor_animator;

    [SerializeField]
    Animator lover_animator;

    /// <summary>
    /// Running MoveWife coroutine; it is stopped before a new one starts, so a second call cancels
    /// the pending sailor trigger of the first.
    /// </summary>
    IEnumerator anim_routine;

    /// <summary>
    /// Hashes are computed once, so the SetTrigger and SetBool calls skip string lookups.
    /// </summary>
    int move_hash = Animator.StringToHash("move");
    int is_sailor_hash = Animator.StringToHash("isSailor");

    /// <summary>
    /// Seconds between the lover's move trigger and the sailor's.
    /// </summary>
    [SerializeField]
    float delay=0.5f;

    // Use this for initialization
    void Start () {
	
	}

    public void MoveWife() {
        if (anim_routine != null) {
            StopCoroutine(anim_routine);
            anim_routine = null;
        }
        anim_routine = MoveWifeAndSailorLookRoutine();
        StartCoroutine(anim_routine);
    }

    /// <summary>
    /// Each branch activates exactly one model of each pair, so one sailor and one lover are
    /// visible; sailor_go and lover_go are not touched here.
    /// </summary>
    public void SetSailorAndLover() {

        if (Singleton.Instance.CharacterSelection.PlayerGender == SCharacterSelection.GENDER.MALE) {
            sailor_go_male.SetActive(true);
            sailor_go_female.SetActive(false);
            if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE) {
                lover_go_male.SetActive(true);
                lover_go_female.SetActive(false);
            }
            else {
                lover_go_male.SetActive(false);
                lover_go_female.SetActive(true);
            }

        }
        else {
            sailor_go_male.SetActive(false);
            sailor_go_female.SetActive(true);
            if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE) {
                lover_go_male.SetActive(true);
                lover_go_female.SetActive(false);
            }
            else {
                lover_go_male.SetActive(false);
                lover_go_female.SetActive(true);
            }
        }

        sailor_animator.SetBool(is_sailor_hash, true);
    }

    /// <summary>
    /// The lover moves first; with delay 0.5 the sailor's move trigger fires half a second later.
    /// </summary>
    IEnumerator MoveWifeAndSailorLookRoutine() {
        lover_animator.SetTrigger(move_hash);
        yield return new WaitForSeconds(delay);
        sailor_animator.SetTrigger(move_hash);
    }
}
