/*
 * Defines SClampedPosition, a placement point with a rotation, a priority and a forced flag, and a
 * bell that a ghost rings until the player rings it. Start hooks the cave, island and load events,
 * and CreateGhost spawns the ghost at init_position once all islands load. Interacting walks the
 * character to init_position and then calls PushTheBell, which marks completion and plays both
 * animators; after a wait, WaitToStop hands control back and raises OnBellPlayed. Island changes
 * fade animator layer 1 in or out and show or hide the ghost, until ringing hides it for good.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SClampedPosition
{
    public Vector3 clamped_pos;
    public Quaternion clamped_rotation;
    public int priority = 10;
    public bool is_forced = false;
    /// <summary>
    /// Priority defaults to 10 and is_forced to false.
    /// </summary>
    public SClampedPosition(Vector3 _pos, Quaternion _rot, int _priority = 10, bool _forced = false)
    {
        clamped_pos = _pos;
        clamped_rotation = _rot;
        priority = _priority;
        is_forced = _forced;
    }
}

public class SIOBell : IOBasicObject
{
    public UnityEvent OnBellPlayed = new UnityEvent();
    /// <summary>
    /// Set once the player approaches or rings the bell; from then on OnIslandChange no longer
    /// shows the ghost again.
    /// </summary>
    private bool ghost_shown;
    private Transform init_position;
    private SGhostCharacter ghost;
    private Animator bell_animator;
    protected override bool IsHeightDependant
    {
        get
        {
            return false;
        }
    }



    public override void Start()
    {
        base.Start();
        // The child named init_position is both the ghost's spawn pose and the spot the character
        // walks to.
        init_position = TGScriptUtils.GetFirstTransformInChildsByName(transform, "init_position").transform;
        bell_animator = GetComponent<Animator>();
        Singleton.Instance.TeleportCavesManager.OnTeleportToIsland.AddListener(ActivateAnimationsAfterCave);
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(OnIslandChange);
        bell_animator.SetBool("GhostPulling", true);
        // Layer 1 starts at zero weight; OnIslandChange fades it in while the player is on this
        // island.
        bell_animator.SetLayerWeight(1, 0);
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(CreateGhost,12);
        if (GetComponent<SAnimationEventLinker>() != null)
        {
            GetComponent<SAnimationEventLinker>().MyEvent.AddListener(BellSound);
        }
    }


    /// <summary>
    /// At the beginning of execution, call to create the ghost.
    /// </summary>
    private void CreateGhost()
    {
        // The ghost's gender follows the character selection, and NONBINARY covers any value other
        // than MALE and FEMALE.
        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, init_position.position);
        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, init_position.position);
        }
        else
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, init_position.position);
        }
        if (init_position != null)
        {
            ghost.transform.rotation = init_position.rotation;
            ghost.transform.position = init_position.position;
        }
        ghost.transform.parent = init_position;
        ghost.GhostAnimator.SetBool("Bell", true);
        // Removes itself after the first call, so only one ghost is created.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(CreateGhost);
    }



    /// <summary>
    /// Handle visibility of ghost when character changes of island.
    /// </summary>
    private void OnIslandChange()
    {
        if (ghost == null)
            return;


        // Compares the player's island with the IslandGenerator this bell sits under.
        if (Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent(typeof(IslandGenerator)).transform)
        {
            //jumps to layer animator fade in
            StartCoroutine(VariateLayerWeight(1, 1, 1));

            if (!ghost_shown)
            {
                ghost.Show();
                ghost.GhostAnimator.SetBool("Bell", true);
            }
        }
        else
        {
            //fade out animator layer
            StartCoroutine(VariateLayerWeight(1, 0, 1));

            ghost.Hide();
        }
    }


    /// <summary>
    /// What happens when you interact with the script.
    /// In this case, the character gets near of the ghost first.
    /// If they are closed, we pull the bell.
    /// </summary>
    /// <param name="_character"></param>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);

        // More than 0.05 units from init_position, the character is sent there first, facing the
        // bell, and PushTheBell runs when those instructions finish; otherwise the bell is rung at
        // once in SCRIPT state.
        if ((init_position.position - Singleton.Instance.CharacterController.transform.position).magnitude > 0.05f)
        {
            ghost.Hide();
            ghost_shown = true;

            bell_animator.SetBool("GhostPulling", false);
            Singleton.Instance.CharacterInstructionSystem.MoveTo(init_position.position, 2);
            Singleton.Instance.CharacterInstructionSystem.LookAt(init_position.position + init_position.forward, 0.25f);
            Singleton.Instance.CharacterInstructionSystem.StartExecutions(PushTheBell);
        }
        else
        {
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SCRIPT);
            PushTheBell();
        }
    }


    /// <summary>
    /// Pull the bell
    /// </summary>
    private void PushTheBell()
    {
        // Only the first ring marks the object completed and reports the achievement.
        if (!(bool)object_data.is_completed_data)
        {
            object_data.is_completed_data.is_completed = true;
            SAchievementsManager.Instance.InteractWithGhost();
        }
        bell_animator.SetBool("GhostPulling", false);
        bell_animator.SetBool("CharPulling", true);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.ring_bell_bool, true);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Bell"], 1, 0.2f);
        // One timer runs for the longer of the character clip length and a fixed 3.5 s; WaitToStop
        // runs once, so OnBellPlayed fires once.
        float stop_time = Mathf.Max(Singleton.Instance.AnimatorManager.GetClipLength("SBell"), 3.5f);
        ghost.HideForever();
        ghost_shown = true;
        StartCoroutine(WaitToStop(stop_time));

        Singleton.Instance.AnalyticsManager.SendCustomEvent("BellPushed");
    }


    private IEnumerator WaitToStop(float timeWaiting)
    {
        // After the wait, the bell and character animations stop, the character returns to NORMAL
        // and OnBellPlayed is raised.
        yield return new WaitForSeconds(timeWaiting);
        bell_animator.SetBool("CharPulling", false);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.ring_bell_bool, false);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        //set text when bell is played
        if (OnBellPlayed != null)
        {
            OnBellPlayed.Invoke();
        }
    }

    /// <summary>
    /// Anim event notification to launch sound.
    /// </summary>
    /// <param name="_num"></param>
    private void BellSound(int _num)
    {
        // Plays the bell sound through the Wwise engine on this object; the number from the
        // animation event is not used.
        AkSoundEngine.PostEvent("EBigBell", this.gameObject);
    }

    /// <summary>
    /// When cave open, start animations again.
    /// </summary>
    private void ActivateAnimationsAfterCave()
    {
        bell_animator.SetBool("GhostPulling", true);
        ghost.GhostAnimator.SetBool("Bell", true);
    }

    /// <summary>
    /// Moves the weight linearly, ending when it leaves the open range between 0 and 1 and snapping
    /// to the target. Example: from 0 to 1 over 1 second it gains deltaTime per frame; from 1 to 1
    /// the speed is 0 and it stops on the first pass.
    /// </summary>
    private IEnumerator VariateLayerWeight(int _layer_index, float _weight, float _time)
    {
        float initial_weight = bell_animator.GetLayerWeight(_layer_index);
        float accumulated_weight = initial_weight;
        float speed = (_weight - accumulated_weight) / _time;

        while (true)
        {
            accumulated_weight += Time.deltaTime * speed;
            bell_animator.SetLayerWeight(_layer_index, accumulated_weight);

            if (accumulated_weight > 0 && accumulated_weight < 1)
            {
                yield return null;
            }
            else
            {
                bell_animator.SetLayerWeight(_layer_index, _weight);
                break;
            }
        }
    }
}
