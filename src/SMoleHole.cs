/*
 * Runs one mole hole: it shows or hides the mole through the animator's "MoleIsOut" bool, lets the
 * player pet it, and turns a bone toward the player every LateUpdate. Range events from
 * SAIPlayerDetection drive the flow. Entering range either enables interaction, when the linked
 * island manager reports this hole as uniquely valid, or asks the manager to move the mole.
 * Leaving range can show the mole again. Petting queues character instructions, plays a trigger
 * and restores normal states after a delay. A short unblock coroutine suppresses range handling
 * and then replays a pending entry.
 */
using System.Collections;
using UnityEngine;

public class SMoleHole : MonoBehaviour
{
    public enum MOLE_STATE
    {
        NORMAL = 0,
        PET = 1
    }

    private SAIPlayerDetection                  player_detections_script;

    private bool                                is_unblocked = false;
    private Collider[]                          all_colliders;
    private bool                                is_blocked_by_box = false;
    /// <summary>
    /// When false, Start sets IsUnblocked at once, which starts the unblock routine; otherwise that
    /// routine starts only when IsUnblocked is set to true.
    /// </summary>
    [SerializeField] private bool               is_mole_in_chekpoint = false;

    private Animator                            mole_animator;
    private bool                                mole_is_out = false;

    private SIslandMoleManager                  island_mole_manager_linked = null;

    [SerializeField] private GameObject         bone_rotate_to_player;
    private Quaternion                          actual_bone_rotation;

    private bool                                player_is_inside;

    public MOLE_STATE                           mole_state = MOLE_STATE.NORMAL;

    [SerializeField] private SAnimalData        animal_data = null;
    private SIOMoleInteracion                   mole_interaction;

    [SerializeField] private ParticleSystem     love_particles;

    private bool                                is_playing_anim_song = false;
    private bool                                is_blocked_by_song = false;


    //#####################
    // GET / SETTERS
    //#####################
    public bool IsUnblocked
    {
        get { return is_unblocked; }
        set
        {
            // Each true assignment starts a fresh routine and overwrites the stored reference,
            // even if one is still running; assigning false only stores the flag.
            is_unblocked = value;
            if (value)
            {
                rutine_show_unblock = RutineShowUnblock();
                StartCoroutine(rutine_show_unblock);
            }
        }
    }

    public bool IsBlockedByBox
    {
        get
        {
            // Any collider on the WalkableCantPlaceObjects layer within radius 1 of the hole,
            // triggers included, counts as a blocking box; it is queried again on every read.
            all_colliders = Physics.OverlapSphere(transform.position, 1f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"), QueryTriggerInteraction.Collide);

            if(all_colliders.Length > 0)
            {
                return true;
            }
            return false;
        }
    }

    public bool MoleIsOut
    {
        get { return mole_is_out; }
        set
        {
            mole_is_out = value;
        }
    }

    public SIslandMoleManager IslandMoleManagerLinked
    {
        get { return island_mole_manager_linked; }
        set { island_mole_manager_linked = value; }
    }

    public bool IsPlayingAnimSong
    {
        get { return is_playing_anim_song; }
    }

    public bool IsBlocedkBySong
    {
        get { return is_blocked_by_song; }
    }


    //#####################
    // START
    //#####################
    private void Awake()
    {
        // Fetched in Awake so the animator is set before Start and before any ShowMole or HideMole
        // call from other objects' Start.
        mole_animator = GetComponent<Animator>();
    }

    public void Start()
    {
        mole_interaction = GetComponentInChildren<SIOMoleInteracion>();
        // The interaction child gets its back-link before anything can query it.
        mole_interaction.MoleLinked = this;

        // mole_is_out starts false, so this only has an effect if MoleIsOut was set to true before
        // Start runs.
        HideMole();
        if (!is_mole_in_chekpoint)
            IsUnblocked = true;

        player_detections_script = GetComponent<SAIPlayerDetection>();

        // Requires SAIPlayerDetection on the same GameObject; its range events are what drive
        // PlayerEntersRange and PlayerExitsRange.
        player_detections_script.OnPlayerEntersRange.AddListener(PlayerEntersRange);
        player_detections_script.OnPlayerExitsRange.AddListener(PlayerExitsRange);
    }

    private void LateUpdate()
    {
        FaceToPlayer();
    }


    //#####################
    // INTERACTION METHODS
    //#####################
    public void ChangeAiState(MOLE_STATE _state)
    {
        if (mole_state == _state) { return; }
        mole_state = _state;
    }

    public void DoInteraction()
    {
        // Movement is unblocked even when the state check below cancels the pet.
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;

        // Petting starts only when the character is in the NORMAL state.
        if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.NORMAL)
            return;

        SAchievementsManager.Instance.UnlockGotchaAchievement();

        ChangeAiState(MOLE_STATE.PET);

        MovePlayerToPet();
    }

    private void MovePlayerToPet()
    {
        Vector3 actual_pos = Singleton.Instance.CharacterController.transform.position;
        // The two candidate spots sit half a unit to each side of the hole. With the hole at the
        // origin and right = (1,0,0), a player at (2,0,0) is 1.5 from (0.5,0,0) and 2.5 from
        // (-0.5,0,0), so the right side wins; a tie goes to the left side because the comparison
        // is strict.
        Vector3 position_angel = transform.position + (transform.right / 2);
        Vector3 position_normal = transform.position - (transform.right / 2);

        bool take_angel;
        take_angel = ((position_angel - actual_pos).magnitude < (position_normal - actual_pos).magnitude) ? true : false;

        Vector3 to_take;
        if (take_angel)
        {
            to_take = position_angel;
            Singleton.Instance.CharacterInstructionSystem.LookAt(position_angel, 0.2f, 0.0f);

            switch (animal_data.animal_type)
            {
                case SAnimalData.ANIMALTYPE.OWL:
                        // Owls stand a third of a unit further out, for example at 0.5 + 0.33 ≈
                        // 0.83 on the right side.
                        to_take = to_take + transform.right / 3;
                    break;
            }
        }
        else
        {
            to_take = position_normal;
            Singleton.Instance.CharacterInstructionSystem.LookAt(position_normal, 0.2f, 0.0f);

            switch (animal_data.animal_type)
            {
                case SAnimalData.ANIMALTYPE.OWL:
                    to_take = to_take - transform.right / 3;
                    break;
            }
        }

        // Instructions are queued in order (walk, then face the hole) and only run once
        // StartExecutions is called with DoAnimationPet as its callback.
        Singleton.Instance.CharacterInstructionSystem.MoveTo(to_take, 2.5f, 0f);
        Singleton.Instance.CharacterInstructionSystem.LookAt(transform.position, 0.1f, 0.0f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(DoAnimationPet, 0f);
    }

    private void DoAnimationPet()
    {
        int animator_id = 0;

        // Animal types other than OWL fall back to the shitter pet trigger.
        switch (animal_data.animal_type)
        {
            case SAnimalData.ANIMALTYPE.SHITTER:
                    animator_id = Singleton.Instance.AnimatorManager.AnimatorHashId.pet_shitter_trigger;
                break;

            case SAnimalData.ANIMALTYPE.OWL:
                    animator_id = Singleton.Instance.AnimatorManager.AnimatorHashId.pet_owl_trigger;
                break;
            default:
                animator_id = Singleton.Instance.AnimatorManager.AnimatorHashId.pet_shitter_trigger;
                break;
        }

        Singleton.Instance.AnimatorManager.SetSpecificTrigger(animator_id);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PETANIMAL);

        // The character stays in PETANIMAL and the pet prompt stays hidden until this coroutine
        // restores them.
        StartCoroutine(WaitAndGoToIdle());

        Singleton.Instance.UI_Manager.SetVisibleInteract(false,
                                                         TYPE_UI_INTERACT.PET,
                                                         true,
                                                         true);
    }

    IEnumerator      WaitAndGoToIdle()
    {
        // The pet lasts animal_data.time_pet seconds.
        yield return new WaitForSeconds(animal_data.time_pet);

        Singleton.Instance.SpeechBubbleManager.ShowEmoji("Happy",
                                                         gameObject,
                                                         SSpeechBubble.COLOR_BUBBLE.WHITE,
                                                         false);
        AkSoundEngine.PostEvent("EShiterLove", gameObject);


        if(!love_particles.gameObject.activeInHierarchy)
        {
            love_particles.gameObject.SetActive(true);
        }            
        love_particles.Play();

        // Both the character and this mole go back to NORMAL, so a new pet can start.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        ChangeAiState(MOLE_STATE.NORMAL);
        Singleton.Instance.UI_Manager.SetVisibleInteract(true,
                TYPE_UI_INTERACT.PET,
                true,
                true);

        // A finished pet lifts the song block, so the mole can relocate again on a later range
        // entry.
        if(is_blocked_by_song)
        {
            is_blocked_by_song = false;
        }
    }




    //#####################
    // ANIMATION - SONG
    //#####################
    public void PlayAnimSong()
    {
        // The block set here outlives the song: StopAnimSong leaves it, and only a finished pet or
        // the player leaving range clears it.
        is_playing_anim_song = true;
        is_blocked_by_song = true;
        mole_animator.SetBool("SongPlaying", true);
    }

    public void StopAnimSong()
    {
        mole_animator.SetBool("SongPlaying", false);
        is_playing_anim_song = false;
    }










    //#####################
    // FACE TO PLAYER
    //#####################
    private void FaceToPlayer()
    {
        // Seeds the tracked rotation from the bone's current rotation while the tracked value
        // compares equal to identity.
        if (actual_bone_rotation == Quaternion.identity && bone_rotate_to_player != null)
        {
            actual_bone_rotation = bone_rotate_to_player.transform.rotation;
        }

        Vector3 player_position = Singleton.Instance.CharacterController.transform.position;
        // Using the hole's height keeps the look direction horizontal, so the bone only turns
        // around transform.up.
        player_position.y = transform.position.y;

        Quaternion look_at = Quaternion.LookRotation(player_position - transform.position, transform.up);

        // Turns at most 5 degrees per frame, so a 90 degree change takes 18 frames. Running in
        // LateUpdate lets this rotation be applied after the animator has posed the bone.
        actual_bone_rotation = Quaternion.RotateTowards(actual_bone_rotation, look_at, 5f);

        if (bone_rotate_to_player != null)
        {
            bone_rotate_to_player.transform.rotation = actual_bone_rotation;
        }
    }




    //#####################
    // SHOW -HIDE - MANAGER
    //#####################
    public  void     ShowMole(bool _from_force = false)
    {
        // The guard makes repeated calls harmless; the sound and manager check run only on a real
        // change.
        if (MoleIsOut)
            return;

        MoleIsOut = true;

        if (mole_animator != null)
            mole_animator.SetBool("MoleIsOut", true);
        else
            Debug.LogError("Animator null");

        AkSoundEngine.PostEvent("EMoleOn", gameObject);

        // Clearing player_is_inside lets the next range entry pass the guard in PlayerEntersRange.
        RefreshPlayerInside();

        mole_interaction.RefreshCollider();

        // A forced show skips asking the island manager to re-check placed boxes.
        if(!_from_force)
            island_mole_manager_linked.CheckNewBoxPlaced();
    }

    public void      HideMole(bool _from_force = false)
    {      
        if (!MoleIsOut)
            return;

        MoleIsOut = false;
        // A hidden mole can't be interacted with until a later range entry enables it again.
        mole_interaction.CanInteract = false;

        if (mole_animator != null)
            mole_animator.SetBool("MoleIsOut", false);
        

        AkSoundEngine.PostEvent("EMoleOff", gameObject);
    }

    private void      RefreshPlayerInside()
    {
        player_is_inside = false;
    }

    private void      PlayerEntersRange()
    {
        // Duplicate entry events are ignored until an exit or a reset clears the flag.
        if (player_is_inside)
            return;

        player_is_inside = true;

        // While the unblock routine runs, the entry is only recorded; player_is_inside stays false
        // so the routine's replay passes the guard.
        if (rutine_show_unblock != null)
        {
            player_is_inside = false;
            player_entered_during_unblock = true;
            return;
        }

        // A uniquely valid hole with the mole out offers interaction; otherwise, if the mole is
        // out here and no song blocks it, the manager relocates it.
        if (IslandMoleManagerLinked.IsUniqueValid(this) && MoleIsOut)
        {
            mole_interaction.CanInteract = true;
            Singleton.Instance.WorldInteraction.ForceRefresh(true);
        }
        else if (MoleIsOut && IslandMoleManagerLinked.ActualMoleHole == this && !IsBlocedkBySong)
        {
            IslandMoleManagerLinked.MoveToRandomHole();
        }
    }

    private void      PlayerExitsRange()
    {
        // Cleared before the guard, so an exit during the unblock routine cancels a pending replay
        // even though player_is_inside is false then.
        player_entered_during_unblock = false;

        if (!player_is_inside)
            return;

        player_is_inside = false;
        mole_interaction.CanInteract = false;

        // During the unblock routine, an exit neither shows the mole nor clears the song block.
        if (rutine_show_unblock != null)
            return;

        // The mole reappears only in the manager's current hole, while hidden, uniquely valid and
        // not covered by a box.
        if (IslandMoleManagerLinked.ActualMoleHole == this && !MoleIsOut && IslandMoleManagerLinked.IsUniqueValid(this) && !IsBlockedByBox)
            ShowMole();

        if(is_blocked_by_song)
        {
            is_blocked_by_song = false;
        }
    }


    //#####################
    // UNBLOCM ANIM
    //#####################
    private IEnumerator rutine_show_unblock;
    private bool        player_entered_during_unblock = false;

    private IEnumerator RutineShowUnblock()
    {
        // Waits 0.75 seconds before acting.
        yield return new WaitForSeconds(0.75f);

        // If the player stayed inside while the mole is out here and the hole isn't uniquely
        // valid, the mole is moved away.
        if (player_is_inside && MoleIsOut && IslandMoleManagerLinked.ActualMoleHole == this && !IslandMoleManagerLinked.IsUniqueValid(this))
        {
            IslandMoleManagerLinked.MoveToRandomHole();
        }

        // Clearing the routine first matters, since PlayerEntersRange returns early while it is
        // non-null. Resetting player_is_inside lets that call run its checks again instead of
        // bailing out. The call runs only when the player is still in range.
        bool player_in_range = player_is_inside || player_entered_during_unblock;
        player_entered_during_unblock = false;
        rutine_show_unblock = null;
        player_is_inside = false;
        if (player_in_range)
            PlayerEntersRange();
    }
}
