/*
 * Runs a one-time cinematic in which the energy stick is placed and a ghost appears, then saves
 * its completion and can rebuild the end state on load. Start subscribes
 * StartEnergyStickPlacementCinematic to the child SCinematicBeam's OnPlayerStopAtBeam event and
 * hides the stick, portal, mirror trigger and end plaza. When triggered, the character looks at
 * the ghost spot, and the instruction system is given StartCinematicAnimations, which runs the
 * CinematicLifeTime coroutine. That coroutine blocks the player and starts a chain of timed Invoke
 * calls ending in CreateGhost. After animation_time it restores control, reveals the level's exit
 * objects, sets is_completed and autosaves. LoadElement calls SetAsLoaded when the saved data is
 * already completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SCinematicStickPlacementLogic : MonoBehaviour, SISaveElement
{
    #region Serialized Attributes


    [SerializeField]
    private ObjectAsset stick_asset = default;

    [SerializeField]
    private GameObject door = default;

    [SerializeField]
    private GameObject start_mirror_trigger = default;

    [SerializeField]
    private GameObject portal = default;

    [SerializeField]
    private GameObject end_plaza = default;

    [SerializeField]
    private GameObject energystick_to_place = default;

    [SerializeField]
    private SObjectParticleSingle smoke_particle = default;

    [SerializeField]
    private SObjectParticleSingle star_explosion_particle = default;

    [SerializeField]
    private GameObject trail_particle_go = default;
    #endregion

    #region Private Attributes
    /// <summary>
    /// Stops a second start during one session while the cinematic is running or finished. Only
    /// RestartCinematic clears it; is_completed is the lasting guard.
    /// </summary>
    private bool cinematic_started = false;
    /// <summary>
    /// Holds the running coroutine so StartCinematicAnimations and RestartCinematic can stop it.
    /// </summary>
    private IEnumerator cinematic_routine = null;

    /// <summary>
    /// Seconds CinematicLifeTime waits before ending the cinematic. The Invoke chain asks for the
    /// flash at 17.167 + 8.9271 + 0.8 = 26.8941 s after the stick animation starts, which is before
    /// this wait ends.
    /// </summary>
    private float animation_time = 30.334f;

    private SGhostCharacter ghost_character = null;
    /// <summary>
    /// Its position is both the look-at target when the cinematic starts and the spawn point of the
    /// ghost.
    /// </summary>
    [SerializeField]
    private Transform ghost_character_transform = default;

    /// <summary>
    /// Holds the completion flag. LoadElement may replace this instance with the loaded one.
    /// </summary>
    private SCinematicStickPlacementData cinematic_data = new SCinematicStickPlacementData();
    #endregion

    public SBaseSaveData DataToSave
    {
        get
        {
            // Returns whichever data object is current, including one swapped in by LoadElement.
            return cinematic_data;
        }
    }

    public bool CanBeModified
    {
        get
        {
            return true;
        }

        set
        {
            //Nothing
        }
    }

    #region Unity Callbacks
    // Start is called before the first frame update
    void Start()
    {
        // Expects an SCinematicBeam in the children. The same child is looked up again and
        // deactivated once the ghost exists.
        GetComponentInChildren<SCinematicBeam>().OnPlayerStopAtBeam.AddListener(StartEnergyStickPlacementCinematic);

        // The stick stays hidden until DoEnergyStickAnimation or SetAsLoaded shows it.
        InitializeEnergyStick();

        // Each optional reference is null-checked. These objects appear only after the cinematic
        // ends or a completed save loads.
        if(portal != null)
        {
            portal.SetActive(false);
        }

        if(start_mirror_trigger != null)
        {
            start_mirror_trigger.SetActive(false);
        }

        if (end_plaza != null)
        {
            end_plaza.SetActive(false);
        }
    }
    #endregion

    #region Public Methods
    public void StartEnergyStickPlacementCinematic()
    {
        // A completed cinematic, whether finished now or loaded, ignores later beam events.
        if(cinematic_data.is_completed == true)
        {
            return;
        }

        if(cinematic_started == true)
        {
            return;
        }
        // Set before the look and instructions run, so repeated beam events during that time start
        // nothing more.
        cinematic_started = true;

        // Turns the character toward the ghost spot with a 0.5 argument. It then hands
        // StartCinematicAnimations to the instruction system with a 0 argument.
        Singleton.Instance.CharacterInstructionSystem.LookAt(ghost_character_transform.position, 0.5f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(StartCinematicAnimations,0f);
    }

    private void StartCinematicAnimations()
    {
        // Stops any earlier run so only one CinematicLifeTime coroutine drives the sequence.
        if(cinematic_routine != null)
        {
            StopCoroutine(cinematic_routine);
        }

        cinematic_routine = CinematicLifeTime();
        StartCoroutine(cinematic_routine);
    }

    private void InitializeEnergyStick()
    {
        energystick_to_place.SetActive(false);
    }

    private void DoEnergyStickAnimation()
    {
        energystick_to_place.SetActive(true);
        // The Invoke calls here and below find methods by their string names, so renaming those
        // methods breaks the chain without a compile error.
        energystick_to_place.GetComponentInChildren<Animator>().SetBool("place_energystick", true);
        // Delays are measured from this moment: smoke at 8.1 s, trail at 17.167 s.
        Invoke("PlaySmokeParticles", 8.1f);

        Invoke("PlayTrailParticle", 17.167f);
    }

    private void PlayCinematicSound()
    {
        Debug.Log("Start cineamtic sounds");
        AkSoundEngine.PostEvent("EGiveStickCinematicStart", gameObject);
    }

    private void PlaySmokeParticles()
    {
        smoke_particle.PlayParticle(true, false, false, false);
    }

    private void PlayTrailParticle()
    {
        trail_particle_go.SetActive(true);
        // The star explosion comes 8.9271 s after the trail, which is 26.0941 s after the stick
        // animation starts.
        Invoke("PlayStarExplosion", 8.9271f);
    }

    private void PlayStarExplosion()
    {
        star_explosion_particle.PlayParticle(true, false, false, false);
        // The flash follows 0.8 s later, at 26.8941 s.
        Invoke("DoFlash", 0.8f);
    }

    private void DoFlash()
    {
        // CreateGhost is passed as the flash manager's callback, so the ghost appears through the
        // flash.
        Singleton.Instance.FlashManager.DoFlash(0.3f, 1f, 2f, null,CreateGhost);
    }

    private void StopTrailParticle()
    {
        trail_particle_go.SetActive(false);
    }

    /// <summary>
    /// Disables the door animator, clears the start guard and stops the coroutine. It leaves
    /// is_completed untouched, so a completed cinematic still cannot be started again.
    /// </summary>
    public void RestartCinematic()
    {
        if(door != null)
        {
            door.GetComponent<Animator>().enabled = false;
        }
        
        cinematic_started = false;

        if (cinematic_routine != null)
        {
            StopCoroutine(cinematic_routine);
        }
    }

    #endregion

    #region Private Methods

    private void CreateGhost()
    {
        // Starts the player's astonished animation. CinematicLifeTime clears it after its wait.
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.energy_stick_placement_astonished, true);

        Vector3 ghost_pos = ghost_character_transform.position;

        // MALE and FEMALE map to the matching ghost gender. Any other selection value gives
        // NONBINARY.
        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, ghost_pos);
        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, ghost_pos);
        }
        else
        {
            ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, ghost_pos);
        }

        // Faces the ghost along this object's negative up axis, then parents it here so it moves
        // with this object.
        ghost_character.transform.rotation = Quaternion.LookRotation(-transform.up);
        ghost_character.transform.SetParent(transform);

        ghost_character.Show();
        ghost_character.GhostAnimator.SetBool("GhostShrineSit", true);
        // The beam child is turned off so it cannot raise OnPlayerStopAtBeam again.
        ghost_character.IgnoreGhostInEventSpeechBubble = true;
        GetComponentInChildren<SCinematicBeam>().gameObject.SetActive(false);

        AkSoundEngine.PostEvent("EWifeCreation", ghost_character.gameObject);
    }

    #endregion

    #region Coroutines
    private IEnumerator CinematicLifeTime()
    {
        // The camera animator flag stays on for the whole cinematic and is cleared just before the
        // autosave.
        Singleton.Instance.CameraController.GetComponent<Animator>().SetBool("stick_placement_cinematic", true);

        PlayCinematicSound();

        // Empties the player's key objects before the character is blocked.
        Singleton.Instance.InventoryManager.RemoveAllKeyObjects();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        // The layer index is looked up by name in a dictionary, so a missing
        // "EnergyStickPlacementCinematic" key throws. The same lookup sets the weight back to 0 at
        // the end.
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["EnergyStickPlacementCinematic"], 1);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.energy_stick_placement_cinematic_start, true);
        DoEnergyStickAnimation();

        // Everything after this runs once, animation_time seconds after the start.
        yield return new WaitForSeconds(animation_time);
        Singleton.Instance.CameraController.BackSeekingEnabled = true;
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.energy_stick_placement_astonished, false);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.energy_stick_placement_cinematic_start, false);

        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["EnergyStickPlacementCinematic"], 0);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        if(portal != null)
        {            
            portal.SetActive(true);
        }


        if (door != null)
        {
            door.GetComponent<Animator>().enabled = true;
        }

        AkSoundEngine.PostEvent("EFinalDoor", door);
        Debug.Log("Final door");

        if (start_mirror_trigger != null)
        {
            start_mirror_trigger.SetActive(true);

            // Moves the mirror trigger to the portal's height while keeping its x and z. This
            // reads portal directly, so it expects portal to be assigned whenever
            // start_mirror_trigger is.
            start_mirror_trigger.transform.position = new Vector3(start_mirror_trigger.transform.position.x, portal.transform.position.y, start_mirror_trigger.transform.position.z);
        }

        if (end_plaza != null)
        {
            end_plaza.SetActive(true);
        }


        // Set before the autosave so the save records completion.
        cinematic_data.is_completed = true;

        Singleton.Instance.CameraController.GetComponent<Animator>().SetBool("stick_placement_cinematic", false);

        Singleton.Instance.SaveManager.Autosave(true);
    }
    #endregion

    #region Saving &Loading
    /// <summary>
    /// Rebuilds the finished state at once, without the timed chain. It spawns and parents the
    /// ghost as CreateGhost does, shows the placed stick, opens the door and reveals the portal,
    /// mirror trigger and plaza.
    /// </summary>
    private void SetAsLoaded()
    {
        Vector3 ghost_pos = ghost_character_transform.position;

        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, ghost_pos);
        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, ghost_pos);
        }
        else
        {
            ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, ghost_pos);
        }

        ghost_character.transform.rotation = Quaternion.LookRotation(-transform.up);
        ghost_character.transform.SetParent(transform);

        ghost_character.Show();
        ghost_character.GhostAnimator.SetBool("GhostShrineSit", true);

        energystick_to_place.SetActive(true);
        // Speed 10 makes the stick and door animations reach their end pose ten times faster than
        // in the cinematic.
        energystick_to_place.GetComponentInChildren<Animator>().speed = 10;
        energystick_to_place.GetComponentInChildren<Animator>().SetBool("place_energystick", true);

        if(portal != null)
        {
            portal.SetActive(true);
        }

        if(door != null)
        {
            door.GetComponent<Animator>().speed = 10;
            door.GetComponent<Animator>().enabled = true;
        }

        if (start_mirror_trigger != null)
        {
            start_mirror_trigger.SetActive(true);

            start_mirror_trigger.transform.position = new Vector3(start_mirror_trigger.transform.position.x, portal.transform.position.y, start_mirror_trigger.transform.position.z);
        }

        if (end_plaza != null)
        {
            end_plaza.SetActive(true);
        }

        GetComponentInChildren<SCinematicBeam>().gameObject.SetActive(false);
    }

    public void SaveElement()
    {
        SCinematicStickPlacementData _c = (SCinematicStickPlacementData)DataToSave;
        // is_completed is written directly during the cinematic, so the only step here is
        // PrepareToSave with this transform.
        DataToSave.PrepareToSave(transform);
    }

    public void LoadElement()
    {
        if(GetComponent<SGUID>() != null)
        {
            // Replaces the data object with the loaded one, when there is one, which DataToSave then
            // returns. Without an SGUID nothing is loaded.
            cinematic_data = (SCinematicStickPlacementData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? cinematic_data;

            // Only completed data changes the scene. Otherwise the Start setup stays in place.
            if(cinematic_data.is_completed == true)
            {
                SetAsLoaded();
            }
        }
    }
    #endregion
}

/// <summary>
/// Serializable save record; is_completed is the only state this cinematic keeps.
/// </summary>
[System.Serializable]
public class SCinematicStickPlacementData : SBaseSaveData
{
    public bool is_completed = false;

    public SCinematicStickPlacementData()
    {

    }
}
