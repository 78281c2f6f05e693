/*
 * Runs the lighthouse puzzle as a timed cinematic. When the player stops at the beam, a chain of
 * UnityEvents drives the steps in order: player beam animation, backpack animation, background
 * trails, box creation, then resolution. A coroutine spawns six boxes and stacks them one by one
 * from the start box, with particles, animation, sound and energy. Resolution opens the doors,
 * spins the gear parent, moves the camera and hands control back. State is saved through
 * SISaveElement. Loading rebuilds the boxes from their saved types and GUIDs and, if the puzzle
 * was completed, replays the resolved state without the camera move or the autosave.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Main Lighthouse puzzle logic
/// </summary>
public class SLighthousePuzzle : MonoBehaviour, SISaveElement
{
    [SerializeField]
    private SLighthouseStart lighthouse_start;
    /// <summary>
    /// Overwritten with 6 by SetNumberOfBoxesNeeded before any box is created, so the inspector
    /// value never reaches CreateBoxesNeeded.
    /// </summary>
    [SerializeField]
    private int boxes_needed_to_resolve;
    [SerializeField]
    private Transform parent_random_positions;
    List<SLighthouseBox> list_boxes_placed = new List<SLighthouseBox>();
    List<Transform> list_random_positions = new List<Transform>();
    [SerializeField]
    private SBasicTrigger start_trigger;
    [SerializeField]
    private ObjectAsset box_used_in_puzzle;

    [SerializeField]
    private Animator door_animator;

    /// <summary>
    /// Parent of the spawned boxes and the transform that RutineRotateGear spins after resolution;
    /// when it is null, boxes are parented to this object.
    /// </summary>
    [SerializeField]
    private Transform gear_parent_transform;
    [SerializeField]
    private ParticleSystem particles_completed;
    private SCinematicBeam cinematic_beam;
    /// <summary>
    /// Parent of the speech bubble under the enclosing SCavesLogic; hidden in Awake and shown on
    /// resolution only if the portal activator is completed.
    /// </summary>
    private GameObject pimpollo_hint;

    private SCameraTemplePuzzleBehaviour cam_behaviour;

    [SerializeField]
    private SCinematicLighthouse cinematic_data;

    /// <summary>
    /// Each event triggers the next cinematic step; the listeners are wired in Start.
    /// </summary>
    private UnityEvent OnAnimBeamPlayerFinished = new UnityEvent();
    private UnityEvent OnBackpackAnimFinished = new UnityEvent();
    private UnityEvent OnTrailBoxesFinished = new UnityEvent();
    private UnityEvent OnBoxesPlacedFinished = new UnityEvent();

    [SerializeField]
    private GameObject anim_trails_go;
    [SerializeField]
    private GameObject prefab_particles_grow;
    [SerializeField]
    private GameObject light_blink;

    [SerializeField]
    private float seconds_before_menu = 3f;

    [SerializeField]
    private float speed_rotation_gear = 2f;
    /// <summary>
    /// Kept so that a repeated PuzzleResolved stops the previous endless rotation before it starts
    /// a new one.
    /// </summary>
    private IEnumerator rutine_rotate_gear;

    private SLIghtHousePuzzleData puzzle_data = new SLIghtHousePuzzleData();

    private void Awake()
    {
        cinematic_beam = GetComponentInChildren<SCinematicBeam>();
        // Requires an SCavesLogic parent with an SPimpolloEventSpeechBubble somewhere below it,
        // even an inactive one.
        pimpollo_hint = GetComponentInParent<SCavesLogic>().GetComponentInChildren<SPimpolloEventSpeechBubble>(true).transform.parent.gameObject;
        pimpollo_hint.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
        if(lighthouse_start != null)
        {
            // Powers the start box's materials when the scene begins.
            lighthouse_start.EnergyReceived();
        }

        if(cinematic_beam != null)
        {
            cinematic_beam.OnPlayerStopAtBeam.AddListener(WaitForAnimPlayerBeam);
            cinematic_beam.SetAsInitial();
        }
        else
        {
            Debug.LogError("LightBeam == null");
        }

        //Listeners Events
        OnAnimBeamPlayerFinished.AddListener(DoAnimBackpack);
        OnBackpackAnimFinished.AddListener(DoAnimsTrails);
        OnTrailBoxesFinished.AddListener(StartLogicPuzzle);
        OnBoxesPlacedFinished.AddListener(DoPuzzleResolvedFromCinematic);

        anim_trails_go.SetActive(false);
        lighthouse_start.CanBePulled = false;

        cam_behaviour = gameObject.GetComponent<SCameraTemplePuzzleBehaviour>();
    }

    void Update()
    {
    }

    /// <summary>
    /// plays the backpack animation and waits for it to finish
    /// </summary>
    private void DoAnimBackpack()
    {
        Singleton.Instance.BackpackEffects.DoBackpackAnimTrail();

        StartCoroutine(AnimBackpackRutine());
    }
    private IEnumerator AnimBackpackRutine()
    {
        yield return new WaitForSeconds(cinematic_data.time_backpack_anim);
        
        if (OnBackpackAnimFinished != null)
        {
            OnBackpackAnimFinished.Invoke();
        }
    }

    private void DoAnimsTrails()
    {
        //Increases backpack light intensity
        Singleton.Instance.BackpackEffects.SwitchEffectsBackpackPingPong(cinematic_data.time_backpack_effect);

        //Plays trails of background boxes
        anim_trails_go.SetActive(true);
        // ResetTrigger before SetTrigger clears any trigger still pending, so the animation fires
        // only once.
        anim_trails_go.GetComponent<Animator>().ResetTrigger("DoTrailAnim");
        anim_trails_go.GetComponent<Animator>().SetTrigger("DoTrailAnim");

        cinematic_beam.BeamBurst.gameObject.SetActive(true);
        cinematic_beam.BeamBurst.Play();

        StartCoroutine(AnimTrailsRutine());
    }
    private IEnumerator AnimTrailsRutine()
    {
        yield return new WaitForSeconds(cinematic_data.time_wait_trails);

        if (OnTrailBoxesFinished != null)
        {
            OnTrailBoxesFinished.Invoke();
        }
    }

    private void WaitForAnimPlayerBeam()
    {
        // Entry point of the cinematic, called by the beam's OnPlayerStopAtBeam; the player stays
        // BLOCKED until LogicAfterPuzzleResolved sets NORMAL.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        //Makes the player look at the beam
        Singleton.Instance.CharacterInstructionSystem.LookAt(cinematic_beam.transform.forward, 0.5f, 0);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(null, 0f);

        Singleton.Instance.AnimatorManager.GetComponent<Animator>().ResetTrigger("LightHouseBeam");
        Singleton.Instance.AnimatorManager.GetComponent<Animator>().SetTrigger("LightHouseBeam");
        StartCoroutine(WaitAnimRutine());

        Singleton.Instance.CameraController.GetComponent<Animator>().SetBool("lh_interior_cinematic", true);
    }
    private IEnumerator WaitAnimRutine()
    {
        // The LightHouse layer weight goes to 1 here and back to 0 in LogicAfterPuzzleResolved.
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["LightHouse"], 1f, 1f);

        AkSoundEngine.PostEvent("ELighthouseCinematicStart", gameObject);
        Debug.Log("Event cinematic");
        yield return new WaitForSeconds(cinematic_data.time_wait_anim_beam);

        if (OnAnimBeamPlayerFinished != null)
        {
            OnAnimBeamPlayerFinished.Invoke();
        }
    }

    public void StartLogicPuzzle()
    {
        // A completed puzzle does nothing here. Otherwise this object becomes the current
        // TempleLogic and the puzzle object leaves the inventory. Boxes are created only once,
        // guarded by is_puzzle_instantiated.
        if(puzzle_data.is_completed)
        {
            return;
        }
        Singleton.Instance.TempleLogic = this;
        if (box_used_in_puzzle != null)
        {
            Singleton.Instance.InventoryManager.RemoveObjectFromInventory(box_used_in_puzzle.obj);
        }
        SetNumberOfBoxesNeeded();
        if (puzzle_data.is_puzzle_instantiated)
        {
            return;
        }
        CreateBoxesNeeded();
        puzzle_data.is_puzzle_instantiated = true;
    }

    void SetNumberOfBoxesNeeded()
    {
        boxes_needed_to_resolve = 6;
    }

    public void CreateBoxesNeeded()
    {
        puzzle_data.list_boxes_created.Clear();
        for (int i = 0; i < boxes_needed_to_resolve; i++)
        {
            GameObject temp_box_go = null;
            TEMPLE_BOX_TYPE type_box_created;
            
            // Type plan for 6 boxes: index 0 is END, indexes 4 and 5 are LINE, and indexes 1 to 3
            // are random.
            if(i == 0)
            {
                type_box_created = TEMPLE_BOX_TYPE.END;
            }
            else if(i >= (boxes_needed_to_resolve - 2))
            {
                type_box_created = TEMPLE_BOX_TYPE.LINE;
            }
            else
            {
                // The integer Random.Range(0,10) gives 0 to 9, so 0 to 3 (four chances in ten)
                // yield LINE and 4 to 9 yield L.
                float dice = Random.Range(0,10);
                if (dice <= 3)
                {
                    type_box_created = TEMPLE_BOX_TYPE.LINE;
                }
                else
                {
                    type_box_created = TEMPLE_BOX_TYPE.L;
                }
            }

            temp_box_go = Singleton.Instance.TempleBoxCreator.GetInstantiatedTempleBox(type_box_created);
            if (temp_box_go != null)
            {
                puzzle_data.list_boxes_created.Add(temp_box_go.GetComponent<SLighthouseBox>());
            }

            if (gear_parent_transform != null)
            {
                temp_box_go.transform.SetParent(gear_parent_transform);
            }
            else
            {
                temp_box_go.transform.SetParent(transform);
            }

            // Runtime GUID for the new box; CreateAsLoaded assigns the saved GUID_data instead of
            // generating one.
            SGUID guid = temp_box_go.AddComponent<SGUID>();
            guid.GenerateGUIDInRruntime();

            temp_box_go.GetComponent<SLighthouseBox>().SetGraphicsAsCompleted(false);
            // Boxes start hidden with both flags off; PlaceBoxesAsRandomSolution reveals them.
            temp_box_go.SetActive(false);
        }
        StartCoroutine(PlaceBoxesAsRandomSolution());
    }

    private IEnumerator PlaceBoxesAsRandomSolution()
    {
        yield return new WaitForSeconds(cinematic_data.delay_before_start_placing_boxes);
        int last_index = puzzle_data.list_boxes_created.Count - 1;
        // Walks from the last box down to the first. The last box is stacked on the start box and
        // each earlier box on the one after it, so six boxes form the chain start, 5, 4, 3, 2, 1,
        // then END box 0.
        for (int i = last_index; i >= 0; i--)
        {
            puzzle_data.list_boxes_created[i].MyRigidbody.useGravity = false;
            if (i == puzzle_data.list_boxes_created.Count - 1)
            {
                PlaceTwoBoxesLinking(lighthouse_start, puzzle_data.list_boxes_created[i]);
            }
            else
            {
                PlaceTwoBoxesLinking(puzzle_data.list_boxes_created[i + 1], puzzle_data.list_boxes_created[i]);
            }


            // Grow particles play at the box's final pose before the box itself becomes visible.
            GameObject grow_particles = Instantiate(prefab_particles_grow);
            grow_particles.transform.position = puzzle_data.list_boxes_created[i].transform.position;
            grow_particles.transform.rotation = puzzle_data.list_boxes_created[i].transform.rotation;
            grow_particles.GetComponent<ParticleSystem>().Play(true);
            yield return new WaitForSeconds(cinematic_data.time_grow_particle);

            puzzle_data.list_boxes_created[i].gameObject.SetActive(true);
            puzzle_data.list_boxes_created[i].GetComponent<Animator>().ResetTrigger("DoAnimToPlace");
            puzzle_data.list_boxes_created[i].GetComponent<Animator>().SetTrigger("DoAnimToPlace");
            puzzle_data.list_boxes_created[i].EnableKinematic();

            AkSoundEngine.PostEvent("ELighthouseCinematicBoxCreated", gameObject);

            yield return new WaitForSeconds(cinematic_data.delay_give_energy_box);
            // Powers each new box directly once delay_give_energy_box has passed.
            puzzle_data.list_boxes_created[i].EnergyReceived();
            yield return new WaitForSeconds(cinematic_data.time_between_boxes_creation);
        }

        yield return new WaitForSeconds(cinematic_data.delay_after_all_placed);

        if (OnBoxesPlacedFinished != null)
        {
            // Fires after the last box is placed; its listener resolves the puzzle.
            OnBoxesPlacedFinished.Invoke();
        }
    }

    /// <summary>
    /// Orients the new box relative to the box before it, then places it at that box's Center plus
    /// half a unit along the new box's own up axis.
    /// </summary>
    void PlaceTwoBoxesLinking(SLighthouseBox _box_from, SLighthouseBox _box_to_place)
    {
        if (_box_from is SLighthouseStart || _box_from.LighthouseType == TEMPLE_BOX_TYPE.LINE)
        {
            // From the start box or a LINE box: a LINE-typed start box turns the new box a quarter
            // turn by looking along its right axis; otherwise the rotation is copied.
            if (_box_from is SLighthouseStart && _box_from.LighthouseType == TEMPLE_BOX_TYPE.LINE)
            {
                _box_to_place.transform.rotation = Quaternion.LookRotation(_box_from.transform.right, _box_from.transform.up);
            }
            else
            {
                _box_to_place.transform.rotation = _box_from.transform.rotation;
            }
            // Position comes after rotation because it uses the new up axis: an up of (1,0,0) and
            // a Center of (0,2,0) give (0.5,2,0).
            _box_to_place.transform.position = _box_from.Center + _box_to_place.transform.up * 0.5f;
        }
        else
        {
            // From any other type, such as L, the new box's up becomes the previous box's negative
            // right, so the stack bends sideways; END and LINE face the previous forward, and
            // other types face its reverse.
            if (_box_to_place.LighthouseType == TEMPLE_BOX_TYPE.END || _box_to_place.LighthouseType == TEMPLE_BOX_TYPE.LINE)
            {
                _box_to_place.transform.rotation = Quaternion.LookRotation(_box_from.transform.forward, _box_from.transform.right * (-1));
            }
            else
            {
                _box_to_place.transform.rotation = Quaternion.LookRotation(_box_from.transform.forward * (-1),_box_from.transform.right * (-1));
            }
            _box_to_place.transform.position = _box_from.Center + _box_to_place.transform.up * 0.5f;
        }

    }

    void DoPuzzleResolvedFromCinematic()
    {
        AkSoundEngine.PostEvent("ELighthouseCinematicStop", gameObject);
        PuzzleResolved();
        Singleton.Instance.BackpackEffects.SwitchEffectsBackpack(false, false);
    }

    public void PuzzleResolved(bool _from_load = false)
    {
        // Set first, so StartLogicPuzzle returns early from now on.
        puzzle_data.is_completed = true;

        if (door_animator != null)
        {
            door_animator.ResetTrigger("OpenDoors");
            door_animator.SetTrigger("OpenDoors");
            AkSoundEngine.PostEvent("EOpenDoors", door_animator.gameObject);
        }

        if (rutine_rotate_gear != null)
        {
            StopCoroutine(rutine_rotate_gear);
        }

        AkSoundEngine.PostEvent("ELighthouseCinematicBoxesRotation", gameObject);

        rutine_rotate_gear = RutineRotateGear();
        StartCoroutine(rutine_rotate_gear);

        for (int i = 0; i < puzzle_data.list_boxes_created.Count; i++)
        {
            puzzle_data.list_boxes_created[i].CanBePulled = false;
            puzzle_data.list_boxes_created[i].SetGraphicsAsCompleted(true);
        }

        // Needs a used teleport with an SIOPortalActivator under its parent; the island's scene is
        // deactivated while in the cave, so inactive objects are searched too. The hint shows only
        // when that activator is already completed.
        SIOPortalActivator activator = Singleton.Instance.TeleportCavesManager.TeleportUsed.transform.parent.GetComponentInChildren<SIOPortalActivator>(true);
        if(activator != null)
        {
            SBasicObjectData data = (activator.DataToSave as SBasicObjectData);
            if (data != null)
            {
                if (data.is_completed_data)
                {
                    pimpollo_hint.gameObject.SetActive(true);
                }
            }
        }

        // Only a live resolution autosaves and saves the caves state; a load destroys the beam
        // object instead.
        if (!_from_load)
        {
            //Autosave
            Singleton.Instance.SaveManager.DoAutosaveUI();
            GetComponentInParent<SCavesLogic>().SaveElement();
        }
        else
        {
            //Destroy laser and light beam
            Destroy(cinematic_beam.gameObject);
        }

        if (activator != null)
        {
            // Unblocked only after the hint check above has read the activator's completion data.
            activator.UnblockActivator();
        }

        if (particles_completed != null)
        {
            particles_completed.Play(true);
        }

        if(light_blink != null && light_blink.GetComponent<Animator>() != null)
        {
            light_blink.GetComponent<Animator>().ResetTrigger("Blink");
            light_blink.GetComponent<Animator>().SetTrigger("Blink");
        }

        // A live resolution finishes in the camera callback; a load finishes immediately.
        if(!_from_load)
        {
            DoCameraBehaviour();
        }
        else
        {
            LogicAfterPuzzleResolved(true);
        }
    }

    void DoCameraBehaviour()
    {
        // Runs only if the camera behaviour was found in Start; the helper calls
        // LogicResolvedNormal when its move ends.
        if (cam_behaviour != null)
        {
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
            if (cam_behaviour != null)
            {
                cam_behaviour.CalculateCameraPosSimpleAndReturn(light_blink, null, false, LogicResolvedNormal);
            }
        }
    }

    void LogicResolvedNormal()
    {
        LogicAfterPuzzleResolved();
    }

    /// <summary>
    /// Ends the beam and gives control back to the player and the camera
    /// </summary>
    private void LogicAfterPuzzleResolved(bool _from_load = false)
    {
        if(cinematic_beam != null)
        {
            // The beam particles stop after time_to_deactivate_beam seconds through Invoke, which
            // needs the exact method name, while the end effect plays now.
            Invoke("InvokeDeactivateBeam", cinematic_data.time_to_deactivate_beam);
            cinematic_beam.BeamEnd.Play();

           
        }
        if (!_from_load)
        {
            AkSoundEngine.PostEvent("ELighthouseBeamFinalLight", gameObject);
        }

        // Returns camera seeking, normal player state, the animator layer and the camera animator
        // to their values from before the cinematic.
        Singleton.Instance.CameraController.BackSeekingEnabled = true;
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["LightHouse"], 0f, 1f);
        Singleton.Instance.CameraController.GetComponent<Animator>().SetBool("lh_interior_cinematic", false);
    }

    void InvokeDeactivateBeam()
    {
        if (cinematic_beam != null)
        {
            cinematic_beam.BeamParticles.Stop();
            cinematic_beam.BeamBurst.Stop();
        }
    }
    
    void GoToMenuAfterResolvePuzzle()
    {
        // Stops the cave ambience event on the character with a 2000 ms exponential fade, then
        // loads build index 0.
        AkSoundEngine.ExecuteActionOnEvent("EEnviroCave", AkActionOnEventType.AkActionOnEventType_Stop, Singleton.Instance.CharacterController.gameObject, 2000, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        SceneManager.LoadScene(0);
    }

    IEnumerator RutineRotateGear()
    {
        while(true)
        {
            // Post-multiplying rotates about the gear's local up axis at speed_rotation_gear
            // degrees per second, about 0.033 degrees per frame at 2 and 60 fps; it runs until it
            // is stopped.
            gear_parent_transform.rotation = gear_parent_transform.rotation * Quaternion.AngleAxis(speed_rotation_gear * Time.deltaTime, Vector3.up);
            yield return null;
        }
    }

    #region SISaveElement
    //Saving Methods
    public SBaseSaveData DataToSave
    { get { return puzzle_data; } }

    /// <summary>
    /// Always reports the puzzle as modifiable; the setter discards any value.
    /// </summary>
    public bool CanBeModified
    { get { return true; } set { } }

    public void SaveElement()
    {
        // Rebuilds the saved box records from each live box's DataToSave, because the live list is
        // not serialized; the box's own SaveElement fills each record's type.
        puzzle_data.list_boxes_created_data.Clear();
        for (int i = 0; i < puzzle_data.list_boxes_created.Count; i++)
        {
            SLightHouseBoxData data = (SLightHouseBoxData)puzzle_data.list_boxes_created[i].DataToSave;
            puzzle_data.list_boxes_created_data.Add(data);
        }
        DataToSave.PrepareToSave(transform);
    }

    public void LoadElement()
    {
        // Keeps the current data when nothing is saved under this object's GUID; a completed
        // puzzle is then resolved with _from_load set.
        puzzle_data = (SLIghtHousePuzzleData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? puzzle_data;
        CreateAsLoaded();
        if (puzzle_data.is_completed)
        {
            PuzzleResolved(true);
        }
    }

    void CreateAsLoaded()
    {
        if(puzzle_data.list_boxes_created != null)
        {
            puzzle_data.list_boxes_created.Clear();
        }

        // The live list is rebuilt in saved order, so indexes match list_boxes_created_data.
        puzzle_data.list_boxes_created = new List<SLighthouseBox>();
        for (int i = 0; i < puzzle_data.list_boxes_created_data.Count; i++)
        {
            GameObject temp_box_go = null;
            TEMPLE_BOX_TYPE type_box_created = puzzle_data.list_boxes_created_data[i].lighthouse_type_data;

            temp_box_go = Singleton.Instance.TempleBoxCreator.GetInstantiatedTempleBox(type_box_created);
            if (temp_box_go != null)
            {
                puzzle_data.list_boxes_created.Add(temp_box_go.GetComponent<SLighthouseBox>());
            }

            if (gear_parent_transform != null)
            {
                temp_box_go.transform.SetParent(gear_parent_transform);
            }
            else
            {
                temp_box_go.transform.SetParent(transform);
            }

            SGUID guid = temp_box_go.AddComponent<SGUID>();
            // Restores the saved identity so the box can find its own record when it loads.
            guid.GUID = puzzle_data.list_boxes_created_data[i].GUID_data;

            temp_box_go.GetComponent<SLighthouseBox>().SetGraphicsAsCompleted(false);
        }
        StartCoroutine(LoadBoxesCreated());
    }
    private IEnumerator LoadBoxesCreated()
    {
        // Waits two frames, then has each box run LoadElement to read its record and apply its
        // saved transform.
        yield return null;
        yield return null;
        for (int i = 0; i < puzzle_data.list_boxes_created.Count; i++)
        {
            puzzle_data.list_boxes_created[i].LoadElement();
        }
    }
    #endregion
}

[System.Serializable]
public class SLIghtHousePuzzleData : SBaseSaveData
{
    public bool is_completed;
    public bool is_puzzle_instantiated;
    /// <summary>
    /// Live references are not serialized; list_boxes_created_data carries what persists.
    /// </summary>
    [System.NonSerialized]
    public List<SLighthouseBox> list_boxes_created = new List<SLighthouseBox>();
    public List<SLightHouseBoxData> list_boxes_created_data = new List<SLightHouseBoxData>();
}
