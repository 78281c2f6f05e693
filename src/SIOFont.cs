/*
 * Interactive object that shows a ghost character and lets the player drink from it. Once all
 * islands are loaded, it spawns the ghost matching the selected lover gender at ghost_position and
 * starts its Font animation. Island changes then show or hide the ghost depending on whether the
 * player is on this object's island. Interacting walks the player to init_position when needed,
 * plays the drink animation and sound, and hides the ghost for good.
 */
using UnityEngine;
using System.Collections;

public class SIOFont : IOBasicObject
{
    private bool ghost_shown;
    private Transform init_position;
    private Transform ghost_position;
    private SphereCollider collider;
    private SGhostCharacter ghost;

    protected override bool IsHeightDependant
    {
        get { return false; }
    }

    public override void Start()
    {
        base.Start();
        // Marker children are looked up by name, so the object needs children named init_position,
        // ghost_position and collider.
        init_position = TGScriptUtils.GetFirstTransformInChildsByName(transform, "init_position").transform;
        ghost_position = TGScriptUtils.GetFirstTransformInChildsByName(transform, "ghost_position").transform;
        collider = TGScriptUtils.GetFirstTransformInChildsByName(transform, "collider").GetComponent<SphereCollider>();
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(OnIslandChange);
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(CreateGhost,12);
    }

    private void CreateGhost()
    {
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
        if (ghost_position != null)
        {
            ghost.transform.rotation = ghost_position.rotation;
            ghost.transform.position = ghost_position.position;
        }
        ghost.transform.parent = ghost_position;

        ghost.GhostAnimator.SetBool("Font", true);
        ghost.Show();


        // Removing itself makes the ghost spawn only once, even if the loaded event fires again.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(CreateGhost);
    }

    void OnIslandChange()
    {
        if (ghost == null)
        {
            return;
        }
        // Compares the player's current island with the IslandGenerator above this object.
        if (Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent<IslandGenerator>().transform)
        {
            // After the player has drunk, ghost_shown stays true and the ghost is not shown again.
            if (!ghost_shown)
            {
                ghost.Show();
                ghost.GhostAnimator.SetBool("Font", true);
            }
        }
        else
        {
            ghost.Hide();
        }
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
        // If the player is farther than 0.05 units away, they are walked to init_position and
        // turned toward a point one unit along its forward axis. The collider stays off until
        // WaitToStop re-enables it, and Drink runs when the instructions finish.
        if ((init_position.position - Singleton.Instance.CharacterController.transform.position).magnitude > 0.05f)
        {
            collider.enabled = false;
            Singleton.Instance.CharacterInstructionSystem.MoveTo(init_position.position, 2f);
            Singleton.Instance.CharacterInstructionSystem.LookAt(init_position.position + init_position.forward, 0.25f);
            Singleton.Instance.CharacterInstructionSystem.StartExecutions(Drink);
        }
        else
        {
            // Already in place: only the switch to SCRIPT is needed before drinking.
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SCRIPT);
            Drink();
        }
    }

    private void Drink()
    {
        // Only the first drink marks the object completed and reports the ghost interaction for
        // achievements.
        if (!object_data.is_completed_data)
        {
            object_data.is_completed_data.is_completed = true;
            SAchievementsManager.Instance.InteractWithGhost();
        }
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.drink_font_bool, true);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Font"], 1f, 0.2f);
        StartCoroutine(WaitToStop(Singleton.Instance.AnimatorManager.GetClipLength("SFont")));

        AkSoundEngine.PostEvent("EFontDrink", gameObject);
        ghost.Hide();
        ghost_shown = true;
        // WaitToStop is started twice, once after the clip length and once after 3.5 s. Each run
        // re-enables the collider, clears the drink flag and returns the character to NORMAL.
        StartCoroutine(WaitToStop(3.5f));
    }

    IEnumerator WaitToStop(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        collider.enabled = true;
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.drink_font_bool, false);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
}
