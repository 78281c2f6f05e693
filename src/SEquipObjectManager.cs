using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SEquipObjectManager : MonoBehaviour
{
    #region public_vars
    private Dictionary<SCharacterEquipState.TYPE_EQUIPPED, SCharacterEquipState> dic_equip_states = new Dictionary<SCharacterEquipState.TYPE_EQUIPPED, SCharacterEquipState>();

    public ObjectAsset AssetEquipped
    {
        get;
        set;
    }

    public GameObject EquippedGo
    {
        get
        {
            return equipped_go;
        }
    }

    public GameObject EquippedSpecialGo
    {
        get
        {
            return equipped_special_go;
        }

        set
        {
            equipped_special_go = value;
        }
    }

    public GameObject HandBoneRight
    {
        get;
        set;
    }

    public GameObject HandBoneLeft
    {
        get;
        set;
    }

    public GameObject HandBoneHeavy
    {
        get;
        set;
    }

    public SBaseBox BoxScriptObjectEquipped
    {
        get
        {
            return box_script_object_equipped;
        }
    }

    public bool HasObjectEquipped
    {
        get
        {
            if (EquippedGo != null || EquippedSpecialGo != null)
            {
                return true;
            }

            return false;
        }
    }

    public SCharacterEquipState ActualState
    {
        get;
        set;
    }

    public SCharacterEquipState.TYPE_EQUIPPED CharacterStateEnum
    {
        get;
        set;
    }

    public bool CanPickObjects
    {
        get { return can_pick_objects; }
        set
        {
            can_pick_objects = value;
            // Changing this forces the interaction check to run again at once, so prompts reflect
            // the new value without waiting.
            character_manager.WorldInteraction.ForceRefresh(true);

            //IF HE HAS SOMETHING PICKED WE DONT MAKE IT VISIBLE TO GO ON EQUIPMENT STATE AND SHOW THIS
            if (!HasObjectEquipped && !Singleton.Instance.MirrorManager.IsInMirrorMode)
            {
                Singleton.Instance.UI_Manager.SetVisibleInteract(!value, TYPE_UI_INTERACT.CANT_PICK);
            }
        }
    }

    public float DistancePlaceFront
    {
        get { return distance_to_place_front; }
    }

    public UnityEvent OnObjectEquipped = new UnityEvent();                  //USED TO CALCULATE OBJECTS EQUIIPPED STATE
    public UnityEvent OnObjectUnEquipped = new UnityEvent();                //USED TO CALCULATE OBJECTS EQUIIPPED STATE
    #endregion

    #region private_vars
    private SAnimatorManager animator_manager;                              //ANIMATOR
    private GameObject equipped_go;                                         //OBJECT EQUIIPPED
    private GameObject equipped_special_go;                                 //OBJECT EQUIIPPED
    private GameObject bone_to_use;                                         //USED WHEN EQUIP OBJECT TO DETERMINE THE BONE
    private Transform player_transform;                                     //PLAYER TRANSFORM
    private SBaseBox box_script_object_equipped;                            //SCRIPT OF THE OBJECT EQUIPPED
    private InventoryEquipment inventory_equippment;                        //INVENTORY
    private bool pos_to_place_is_land;                                      //TO PLACEMENT
    private SCharacterManager character_manager;                            //CHARACTER MANAGER
    private SCharacterController character_controller;                      //CHARACTER CONTROLLER
    private GameObject dummy_place;                                         //AUX GO TO DO CORRECT PLACEMENT IN BONES


    //SPECIAL !!
    private Vector3 position_object_destroyed;                              //SPECIAL CASE
    private Quaternion rotation_object_destroyed;                           //SPECIAL CASE

    //AUX GO - USED TO INTERPOLATE THE ROTATION OF ANY MODEL
    private GameObject object_aux_rotations;                                //TO DO THE ROTATIONS OF A OBJECT
    private Vector3 prev_pos;                                               //POSITION OF OBJECT TO ROTATE
    private Quaternion prev_quat;                                           //ROTATION OF OBJECT TO ROTATE
    [SerializeField]
    private LayerMask valid_mask_placement;                                   //MASK TO REPLACE AN OBJECT
    [SerializeField]
    private LayerMask ignoring_layer;                                         //MASK TO IGNORE OBJECTS WHEN REPLACING IN FRONT

    private bool object_has_been_rotated;                                    //WHEN I ROTATE THE OBJECT, I USE ITS OWN ROTATION AS A REFERENCE, NOT THE PLAYER, UNLESS I NEVER ROTATED

    private bool can_pick_objects = true;                                   //TO CONTROL THE PICK OBJECTS - WHEN DIALOGUES, THIS IS FALSE - so you cant take objects and stuff

    //DATA TAKEN FROM THE OBJECT EQUIPPED WHEN PICKED FROM ISLAND OR INVENTORY
    private SBaseBoxData box_data_saved;                                    //DATA OF THE EQUIPPED OBJECT
    private Vector3 position_object_taken;                                  //POSITION OF THE EQUIPPED OBJECT
    private Quaternion rotation_object_taken;                               //ROTATION OF THE EQUIPPED OBJECT
    private Vector3 initial_local_pos_object_taken;                         //LOCAL POSITION OF THE EQUIPPED OBJECT
    private Quaternion initial_local_rot_object_taken;                      //LOCAL ROTATION OF THE EQUIPPED OBJECT
    private Transform prev_parent_object_taken_in_island;                   //PARENT OF THE OBJECT TAKEN
    private SIslandLogic island_object_taken;                               //ISLAND ASSOCIATED TO THE OBJECT TAKEN

    //FOR CHECK IF THE PLACED OBJECT IS A VALID ONE
    private Collider[] all_colliders;                                       //USED TO SEE IF THE OBJECT TO PLACE COLLIDES WITH SOMETHING
    private int max_times_recursive = 30;                                   //RECURSIVE PLACEMENT DEPTH IN FRONT

    [SerializeField]
    private float distance_to_place_front = 1.25f;                         //JUST A DISTANCE TO TRY TO PLACE IN FRONT

    [SerializeField]
    private float speed_rotate = 50f;                                       //SPEED TO ROTATE OBJECTS

    private LayerMask walkable_cant_place_layer = 1 << 30;                  //USED TO KNOW IF WE ARE ON A LAYER WHERE WE CANNOT PLACE

    private Quaternion quaternion_initial = Quaternion.identity;
    #endregion

    #region unity_callbacks
    private void Awake()
    {

    }

    private void Start()
    {
        character_manager = GetComponentInParent<SCharacterManager>();
        inventory_equippment = Singleton.Instance.InventoryManager.Inventory_Equipment;
        player_transform = character_manager.PlayerFollow;
        character_controller = character_manager.GetComponentInChildren<SCharacterController>();

        HandBoneRight =  TGScriptUtils.GetFirstTransformInChildsByTag(character_manager.transform, "HandBone", true).gameObject;
        HandBoneLeft = TGScriptUtils.GetFirstTransformInChildsByTag(character_manager.transform, "HandBoneLeft", true).gameObject;
        HandBoneHeavy = TGScriptUtils.GetFirstTransformInChildsByTag(character_manager.transform, "HeavyItem", true).gameObject;

        object_aux_rotations = new GameObject();
        object_aux_rotations.name = "RotationHelper";
        object_aux_rotations.transform.SetParent(this.transform);
    }

    private void Update()
    {
        if (ActualState != null)
        {
            ActualState.StateUpdate();

            if (HasObjectEquipped && equipped_go != null)
            {
                UpdateEquipedObjectToDesiredRotation();
            }

        }
    }


    #endregion

    #region class_functions

    public void Initialize(SCharacterManager _ch_m, SCharacterController _ch_c, SAnimatorManager _am, SCameraController _cc)
    {
        //PUSHING EACH STATE
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.NONE, new SCharacterEquipNone(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.WAVE, new SCharacterEquipWave(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.THROW, new SCharacterEquipThrow(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.CARRY, new SCharacterEquipCarry(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.BOW, new SCharacterEquipBow(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE, new SCharacterEquipElevatorPlace(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.BASIC_OBJECT, new SCharacterEquipBasicObject(_ch_m, _ch_c, _am, _cc));
        dic_equip_states.Add(SCharacterEquipState.TYPE_EQUIPPED.SPECIAL, new SCharacterEquipSpecialObject(_ch_m, _ch_c, _am, _cc));

        // The dictionary is filled before the first ChangeToState; calling Initialize twice would
        // throw on the duplicate keys.
        ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.NONE);
    }

    //FUNCTION TO STORE THE INFORMATION OF A GO THAT WILL BE DESTROYED -- USUALLY WHEN YOU PICK A BOX FROM THE GROUND
    Dictionary<System.Type, string> dic_types_guid = new Dictionary<System.Type, string>();
    public void SetDataBoxTaken(GameObject _gameobject)
    {
        // Only one GUID is kept per component type. If two save elements of the same type exist
        // under the object, only the first one's GUID is kept.
        dic_types_guid.Clear();
        List<Component> aux_components = new List<Component>();
        aux_components.AddRange(_gameobject.GetComponentsInChildren<Component>());

        for (int i = 0; i < aux_components.Count; i++)
        {
            if (aux_components[i] is SISaveElement)
            {
                SGUID sguid = aux_components[i].GetComponent<SGUID>();
                if (sguid != null && !dic_types_guid.ContainsKey(aux_components[i].GetType()))
                {
                    dic_types_guid.Add(aux_components[i].GetType(), sguid.GUID);
                }
            }
        }


        //STORE ALL INFO TO REPLICATE THE OBJECT - USEFUL TO PUT THE SAME OBJECT WHEN REPLACING
        if (_gameobject.GetComponentInChildren<SBaseBox>() != null)
        {
            // Stores the box's save data, its pose, start pose and island before the object is
            // destroyed, so SetBoxAsDataTaken can copy them onto the new object when it is placed.
            box_data_saved = (SBaseBoxData)_gameobject.GetComponentInChildren<SBaseBox>().DataToSave;

            SBaseBox aux_box = _gameobject.GetComponentInChildren<SBaseBox>();

            position_object_taken = aux_box.transform.position;
            rotation_object_taken = aux_box.transform.rotation;

            initial_local_pos_object_taken = aux_box.LocalStartPos;
            initial_local_rot_object_taken = aux_box.LocalStartRot;

            island_object_taken = aux_box.MyIslandLogicParent;
        }
        else
        {
            position_object_taken = _gameobject.transform.position;
            rotation_object_taken = _gameobject.transform.rotation;

            island_object_taken = null;
            box_data_saved = null;
        }

        // The parent is stored for every object, box or not; PlaceObjectInIsland puts the placed
        // object back under it in normal mode.
        prev_parent_object_taken_in_island = _gameobject.transform.parent;

    }

    //FUNCTION TO SET THE DATA TO THE OBJECT TAKEN BEFORE THE DESTRUCTION OF THAT GO
    private void SetBoxAsDataTaken(GameObject _gameobject)
    {
        //SET ALL THE GUID REFERENCES FOR THE ZOT SAVERS
        List<Component> aux_components = new List<Component>();
        aux_components.AddRange(_gameobject.GetComponentsInChildren<Component>());

        for (int i = 0; i < aux_components.Count; i++)
        {
            if (aux_components[i] is SISaveElement)
            {
                // A new SGUID is added each time, and it gets the stored GUID only when one exists
                // for that component type.
                SGUID sguid = aux_components[i].gameObject.AddComponent<SGUID>();

                if (sguid != null)
                {
                    string guid_to_asign;
                    dic_types_guid.TryGetValue(aux_components[i].GetType(), out guid_to_asign);

                    if (!string.IsNullOrEmpty(guid_to_asign))
                    {
                        sguid.GUID = guid_to_asign;
                    }
                }
            }
        }


        //GAMEOBJECT IS THE GAMEOBJECT THAT YOU ARE PLACING
        if (box_data_saved != null && _gameobject.GetComponentInChildren<SBaseBox>() != null)
        {
            _gameobject.GetComponentInChildren<SBaseBox>().SetDataAsOtherBox(box_data_saved);

            //SET THE LOCAL POS AND ROT FROM THE PREVIOS
            _gameobject.GetComponentInChildren<SBaseBox>().LocalStartPos = initial_local_pos_object_taken;
            _gameobject.GetComponentInChildren<SBaseBox>().LocalStartRot = initial_local_rot_object_taken;

            if (island_object_taken != null)
            {
                _gameobject.GetComponentInChildren<SBaseBox>().MyIslandLogicParent = island_object_taken;
            }
        }
    }

    public void SetAnimatorManager(SAnimatorManager _am)
    {
        animator_manager = _am;
    }

    public void ChangeToState(SCharacterEquipState.TYPE_EQUIPPED _state)
    {
        if (ActualState != null)
        {
            ActualState.OnExitState();
        }

        // PreviousState is written before ActualState changes, so it points at the state being
        // left. Entering the same state twice makes it its own previous state.
        dic_equip_states[_state].PreviousState = ActualState;
        ActualState = dic_equip_states[_state];
        CharacterStateEnum = _state;

        ActualState.OnEnterState();
    }

    public void ReturnToPreviousState()
    {
        if (ActualState.PreviousState != null)
        {
            ChangeToState(((SCharacterEquipState)ActualState.PreviousState).MyState);
        }
    }

    //EQUIP FROM ZOD SCRIPT
    public void EquipObject(ObjectAsset _obj)
    {
        if (_obj != null)
        {
            AssetEquipped = _obj;
            if (_obj.obj != null)
            {
                EquipObject(_obj.obj);
            }
        }

    }

    public void EquipObject(Inventory.ObjectInventory _obj)
    {
        //IF WE HAVE ALREADY SOMETHING EQUIPPED, DELETE THE GO
        if (equipped_go != null)
        {
            //THIS IS THE PART OF IMPORTING THE SPECIAL EQUIPMENT FORM THE BOX ON THE WORLD - NEEDS THE FUNCTIONS SETDATABOXTAKEN AND SETDATAASOTHERBOX
            SetDataBoxTaken(equipped_go);
            Destroy(equipped_go);
        }

        if (_obj.carry_object != null)
        {
            PlaceObjectEquippedInBone(_obj.carry_object);
        }
        else if (_obj.linked_obj != null)
        {
            PlaceObjectEquippedInBone(_obj.linked_obj);
        }

        box_script_object_equipped = null;
        if (_obj.linked_obj != null && _obj.linked_obj.GetComponent<SBaseBox>())
        {
            box_script_object_equipped = _obj.linked_obj.GetComponent<SBaseBox>();
        }

        object_has_been_rotated = false;

        // The rotation helper starts at the new object's pose so the per-frame lerp in Update does
        // not move the object the moment it is equipped.
        object_aux_rotations.transform.localPosition = EquippedGo.transform.localPosition;
        object_aux_rotations.transform.localRotation = equipped_go.transform.localRotation;

        if (Singleton.Instance.MirrorManager.IsInMirrorMode)
        {
            Singleton.Instance.MirrorManager.BoxKey = equipped_go.transform;
            Singleton.Instance.MirrorManager.PlayerEquippsKeyBox();
        }

        equipped_go.GetComponent<IEquippable>().OnEquipp(this);

        //FOR THE EQUIPMENT STATES
        if (OnObjectEquipped != null)
            OnObjectEquipped.Invoke();

        LaunchSoundEvents();
    }

    public void EquipObject()
    {
        if (equipped_go != null)
        {
            Destroy(equipped_go);        }

        if (inventory_equippment.ObjectEquipped != null)
        {
            if (inventory_equippment.ObjectEquipped.linked_obj != null)
            {
                PlaceObjectEquippedInBone(inventory_equippment.ObjectEquipped.linked_obj);
            }

            equipped_go.GetComponent<IEquippable>().OnEquipp(this);
        }

        //FOR THE EQUIPMENT STATES
        if (OnObjectEquipped != null)
            OnObjectEquipped.Invoke();

        LaunchSoundEvents();
    }

    public void SetGhostAsObject()
    {
        if (AssetEquipped != null && AssetEquipped.obj.ghost_prefab != null)
        {
            character_controller.ObjectPlacement.GhostPlacement.SetGhostGO(AssetEquipped.obj.ghost_prefab);

        }
    }

    public void SetObjectDestroyedInfo(Vector3 _pos, Quaternion _rot)
    {
        position_object_destroyed = _pos;
        rotation_object_destroyed = _rot;
    }

    private void PlaceObjectEquippedInBone(GameObject _go)
    {
        if (_go != null)
        {
            equipped_go = Instantiate(_go);

            // Objects of type SCRIPT are not put on a bone. They appear where
            // SetObjectDestroyedInfo said the destroyed object was.
            if(equipped_go.GetComponent<IEquippable>().TypeBoneObject == TYPE_BONE_OBJECT.SCRIPT)
            {
                equipped_go.transform.position = position_object_destroyed;
                equipped_go.transform.rotation = rotation_object_destroyed;
            }
            else
            {
                //TO GET WHICH BONE WE USE
                SelectBone();

                equipped_go.transform.SetParent(bone_to_use.transform);

                Transform dummy_transform = TGScriptUtils.GetFirstTransformInChildsByTag(equipped_go.transform, "Dummy", true);
                if (dummy_transform != null)
                {
                    // A copy of the Dummy child becomes a pivot under the bone, so the object
                    // hangs from its own grip point and not its origin; the LookAt aims the pivot
                    // along the bone's forward.
                    dummy_place = Instantiate(dummy_transform).gameObject;
                    dummy_place.transform.SetParent(null);

                    dummy_place.transform.position = dummy_transform.transform.position;
                    dummy_place.transform.rotation = dummy_transform.transform.rotation;

                    equipped_go.transform.SetParent(dummy_place.transform);
                    dummy_place.transform.SetParent(bone_to_use.transform);

                    dummy_place.transform.localPosition = Vector3.zero;
                    dummy_place.transform.LookAt(bone_to_use.transform.position + bone_to_use.transform.forward * 5f, bone_to_use.transform.up);
                }
                else
                {
                    equipped_go.transform.localPosition = Vector3.zero;
                    equipped_go.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                }

                // The IOBasicObject component is removed from the held copy so it cannot be
                // interacted with like a world object while it is held.
                if (equipped_go.GetComponent<IOBasicObject>() != null)
                {
                    Destroy(equipped_go.GetComponent<IOBasicObject>());
                }
                else if (equipped_go.GetComponentInChildren<IOBasicObject>() != null)
                {
                    Destroy(equipped_go.GetComponentInChildren<IOBasicObject>());
                }
            }

        }
    }

    public void PlaceObjectAtBone(TYPE_BONE_OBJECT _type_bone, GameObject _object = null)
    {
        SelectBone(_type_bone);

        if (_object == null)
        {
            _object = equipped_go;
        }

        // This looks for a direct child named exactly "dummy" by name, whereas
        // PlaceObjectEquippedInBone looks for the tag "Dummy".
        Transform dummy_transform = _object.transform.FindChild("dummy");
        if(dummy_transform != null)
        {
            dummy_place = Instantiate(dummy_transform).gameObject;
            Debug.Log("dummy");
            dummy_place.transform.SetParent(null);

            dummy_place.transform.position = dummy_transform.transform.position;
            dummy_place.transform.rotation = dummy_transform.transform.rotation;

            _object.transform.SetParent(dummy_place.transform);
            dummy_place.transform.SetParent(bone_to_use.transform);

            dummy_place.transform.localPosition = Vector3.zero;
            dummy_place.transform.LookAt(bone_to_use.transform.position + bone_to_use.transform.forward * 5f, bone_to_use.transform.up);
        }
        else
        {
            _object.transform.SetParent(bone_to_use.transform);
            _object.transform.position = bone_to_use.transform.position;

            _object.transform.LookAt(bone_to_use.transform.position + bone_to_use.transform.forward * 5f, bone_to_use.transform.up);
        }
    }

    public void PlaceInScpecificPosAndUnequip(Vector3 _pos_to_place, Quaternion _rot)
    {
        GameObject aux_go = null;
        if (ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.CARRY)
        {
            aux_go = Instantiate(AssetEquipped.obj.linked_obj);
        }
        else if (ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE)
        {
            //PREFAB HOLDER CASE
            if (AssetEquipped.obj.linked_obj.GetComponent<BasicPlaceableObject>() != null)
            {
                aux_go = Instantiate(AssetEquipped.obj.linked_obj.GetComponent<BasicPlaceableObject>().prefab_to_place);
            }

            //WATERJET CASE - WHEN IT DOESNT HAVE A PREFAB TO PLACE
            if (aux_go == null)
            {
                aux_go = Instantiate(AssetEquipped.obj.linked_obj);
            }
        }
        else if(ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.SPECIAL)
        {
            aux_go = Instantiate(equipped_special_go);
        }

        if (aux_go != null)
        {
            PlaceInSpecificPosition(aux_go, _pos_to_place);
            // The rotation is set after PlaceInSpecificPosition, because that method always resets
            // rotation to identity.
            aux_go.transform.rotation = _rot;
            PlaceObjectInIsland(aux_go);

            ICustomPlacement[] aux_custom_placement_array = aux_go.GetComponentsInChildren<ICustomPlacement>();
            for (int i = 0; i < aux_custom_placement_array.Length; i++)
            {
                aux_custom_placement_array[i].CustomPlacement(false);

            }
        }


        // SetBoxAsDataTaken is called even when aux_go stayed null, which happens when the state
        // is none of CARRY, PLACEABLE or SPECIAL.
        SetBoxAsDataTaken(aux_go);
        character_manager.UnequipObject();
        character_manager.WorldInteraction.ForceRefresh(true);
    }

    public void PlaceInPreviousPositionAndUnequip()
    {
        // Only boxes with saved data ask RelocateBoxManager for a clamped spot; other objects go
        // straight back to where they were taken.
        if (box_data_saved != null)
        {
            SClampedPosition sclamped = Singleton.Instance.RelocateBoxManager.GetValidPositionAtGivenPoint(position_object_taken, rotation_object_taken);

            PlaceInScpecificPosAndUnequip(sclamped.clamped_pos, sclamped.clamped_rotation);
        }
        else
        {
            PlaceInScpecificPosAndUnequip(position_object_taken, rotation_object_taken);
        }
    }

    public void ForceObjectPlacement(GameObject _go_to_place, TYPE_BONE_OBJECT _bone = TYPE_BONE_OBJECT.RIGHT_HAND)
    {
    }


    public void PlaceAndUnequipSpecialObject()
    {
        GameObject aux_go = null;
        if (ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.SPECIAL)
        {
            aux_go = Instantiate(equipped_special_go);
        }
        else
        {
            return;
        }

        PlaceObjectInFront(aux_go);
        PlaceObjectInIsland(aux_go);

        character_manager.UnequipObject();
        character_manager.WorldInteraction.ForceRefresh(true);
    }

    public void PlaceAndUnequipObject()
    {
        if (ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.CARRY)
        {
            //IF IM TRYING TO PLACE IN FRONT OF ME AND THE OBJECT IS IN ANOTHER ISLAND
            if (!IsPlacingObjectSameIsland())
            {
                PlaceInPreviousPositionAndUnequip();
                return;
            }

            //THIS VALIDATION MUST BE ONLY HERE ... THE OTHERS ARE FOR CONDITIONS THAT MUST BE TOLD BEFORE
            if (!CanPlaceAtPosition(character_manager.PlayerFollow.position + character_manager.PlayerFollow.forward * distance_to_place_front + Vector3.up * 0.5f, Quaternion.identity))
            {
                return;
            }

            GameObject aux_go = Instantiate(AssetEquipped.obj.linked_obj);
            PlaceObjectInFront(aux_go);
            PlaceObjectInIsland(aux_go);

            character_manager.UnequipObject();
            character_manager.WorldInteraction.ForceRefresh(true);
        }
        else if (ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE)
        {
            //IF WE CANT PLACE SOMETHING AT THE GHOST POSITION
            if (!CanPlaceBoxAtGhostPosition(character_controller.ObjectPlacement.GhostPlacement.object_to_place))
            {
                Debug.Log("Cant place");
                return;
                
            }

            //IF IM PLACING SOMETHING AND THE GHOST IS IN ANOTHER ISLAND
            if (!IsPlacingObjectSameIsland(character_controller.ObjectPlacement.GhostPlacement.object_to_place.transform.position))
            {
                PlaceInPreviousPositionAndUnequip();
                Debug.Log("Place in other island");
                return;
            } 

            GameObject aux_go;

            //SPECIAL CASE FOR PLACEABLE OBJECTS THAT ARE NOT THE INSTANTIABLE ONES - WATERJET
            if(AssetEquipped.obj.linked_obj.GetComponent<BasicPlaceableObject>() != null)
            {
                aux_go = Instantiate(AssetEquipped.obj.linked_obj.GetComponent<BasicPlaceableObject>().prefab_to_place);
            }
            else
            {
                aux_go = Instantiate(AssetEquipped.obj.linked_obj);
            }
            // The new object gets the GUIDs and box data that SetDataBoxTaken stored at pickup, so
            // it saves as the same object it was before.
            SetBoxAsDataTaken(aux_go);

            //IS PLACING AT THE VALID GHOST POSITION
            if (character_controller.ObjectPlacement.GhostPlacement.is_pos_clamped)
            {
                //PUT THE SAME POSITION AS THE GHOST
                aux_go.transform.position = Vector3.zero;
                aux_go.transform.rotation = Quaternion.identity;



                Vector3 aux_half_box1 = aux_go.transform.position + aux_go.transform.up * 0.5f;
                aux_go.transform.rotation = GetFinalRotationToPlace(true);

                Vector3 aux_half_box2 = aux_go.transform.position + aux_go.transform.up * 0.5f;
                Vector3 diff = aux_half_box2 - aux_half_box1;

                //respetamos la posicion anterior que tenia la caja
                aux_go.transform.position = character_controller.ObjectPlacement.GhostPlacement.object_to_place.transform.position - Vector3.up * 0.5f + diff * -1;

                ICustomPlacement[] aux_custom_placement_array = aux_go.GetComponentsInChildren<ICustomPlacement>();
                for (int i = 0; i < aux_custom_placement_array.Length; i++)
                {
                    aux_custom_placement_array[i].CustomPlacement(false);

                }
            }

            //ELSE IS PLACING IN FRONT OF THE USER - WHEN THIS HAPPENS THE ISLAND IS ALWAYS THE SAME
            else
            {
                PlaceObjectInFront(aux_go);
                Debug.Log("Place in front");
            }

            PlaceObjectInIsland(aux_go);
            character_manager.UnequipObject();
            character_manager.WorldInteraction.ForceRefresh(true);

            if (Singleton.Instance.MirrorManager.IsInMirrorMode)
            {
                Singleton.Instance.MirrorManager.BoxKey = aux_go.transform;
                Singleton.Instance.MirrorManager.PlayerUnequippsKeyBox();
            }
        }

        //PICKING AGAIN OBJECTS IF THIS WAS NOT A CORRECT REPOSITION
        if (!can_pick_objects && !Singleton.Instance.MirrorManager.IsInMirrorMode)
        {
            Singleton.Instance.UI_Manager.SetVisibleInteract(true, TYPE_UI_INTERACT.CANT_PICK);
        }
    }

    //FUNCTIONS TO CHECK IF THE PLACEMENT IS IN THE SAME ISLAND
    public bool IsPlacingObjectSameIsland()
    {
        float y_offset_distance = 10f;
        // The ray starts 10 above the spot in front of the player, so terrain just above the
        // player's height is still found.
        Vector3 aux_position = character_manager.PlayerFollow.position + character_manager.PlayerFollow.forward * distance_to_place_front + Vector3.up * y_offset_distance;

        return IsPlacingObjectSameIsland(aux_position);
    }

    public bool IsPlacingObjectSameIsland(Vector3 _position_check)
    {
        float y_offset_distance = 10f;
        Vector3 aux_position = _position_check;

        Ray aux_ray = new Ray(aux_position, Vector3.down);
        Debug.DrawRay(aux_ray.origin, aux_ray.direction, Color.green,1f);
        RaycastHit aux_raycast_info;

        // The ray reaches y_offset_distance + 2, so from a start 10 up it hits terrain down to 2
        // below the start height. Only the IslandTerrain layer is hit.
        if (Physics.Raycast(aux_ray, out aux_raycast_info, y_offset_distance + 2f, 1 << LayerMask.NameToLayer("IslandTerrain"))) 
        {

            //FOR THE CASES IN WHICH YOU HOLD A BOX OF ANOTHER ISLAND - AND YOU GO TO PLACE IN FRONT OF YOU
            if (aux_raycast_info.transform.GetComponentInParent<IslandGenerator>() != null)
            {
                Transform aux_island_felt = aux_raycast_info.transform.GetComponentInParent<IslandGenerator>().transform;

                // If the object came from an island, it must go back onto that same island.
                // Otherwise the terrain hit must belong to the island the player is on.
                if (island_object_taken != null && aux_island_felt.GetComponent<SIslandLogic>() != null)
                {
                    if (aux_island_felt.GetComponent<SIslandLogic>() == island_object_taken)
                    {
                        return true;
                    }


                    return false;
                }
                else
                {
                    if (aux_island_felt != character_manager.CurrentIsland)
                    {
                        return false;
                    }
                }
            }

           

            // Terrain with no IslandGenerator parent is accepted.
            return true;
        }

        //IN CASE OF PLACE IN THE WATER- IT HITS NOTHING BUT IT'S CORRECT - or in the different instantied islands
        //AS YOU ARE CHECKING FOR THE ISLAND WHERE YOU ARE, YOU KNOW THAT IS THE SAME - THIS WAS A PATCH I GUESS
        return true;
    }

    public bool CanPlaceBoxAtGhostPosition(GameObject _ghost)
    {
        return CanPlaceAtPosition(_ghost.transform.position, _ghost.transform.rotation);
    }

    public bool CanPlaceAtPosition(Vector3 _position, Quaternion _rotation)
    {
        //FIRST COLLIDER CHECK - THIS GREAT BECAUSE YOU CANT PLACE ANYTHNG OUTSIDE THE ISLAND
        all_colliders = Physics.OverlapBox(_position, new Vector3(0.48f, 0.48f, 0.48f), _rotation, ~0, QueryTriggerInteraction.Ignore);
        if (all_colliders.Length > 0)
        {
            return false;
        }


        // Second test: a slightly larger box that does count triggers, but only on the
        // CantPlaceObjects layer, so no-place zones made of trigger volumes still refuse the spot.
        all_colliders = Physics.OverlapBox(_position, new Vector3(0.49f, 0.49f, 0.49f), _rotation, 1 << LayerMask.NameToLayer("CantPlaceObjects"), QueryTriggerInteraction.Collide);
        if (all_colliders.Length > 0)
        {
            return false;
        }

        //CHECK HEIGHT DIFFERENCE
        if (Mathf.Abs(_position.y - player_transform.position.y) > 3f)
        {
            return false;
        }

        //SLIGHTLY ABOVE THE END OF THE BOX, NOT IN THE CENTER y_offset + 0.5
        Ray aux_ray = new Ray(_position + Vector3.up * 1f, Vector3.down);
        RaycastHit aux_raycast_info;
        LayerMask available_layers = (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects") | 1 << LayerMask.NameToLayer("IslandTerrain"));
        // The return value is ignored; a miss leaves the hit struct at its default with a null
        // collider, and the check below relies on that.
        Physics.Raycast(aux_ray, out aux_raycast_info, 5f, available_layers);
        if (aux_raycast_info.collider == null)
        {
            return false;
        }

        float y_diff = aux_raycast_info.point.y - player_transform.position.y;
        // Ground more than 0.49 below the player's feet is refused, which stops boxes being
        // dropped onto a lower ledge. Higher ground is allowed here, as the height check above
        // already limits it.
        if(y_diff < -0.49f)
        {
            return false;
        }

        // The island test is last, so the cheaper checks above refuse most bad spots first.
        if (IsPlacingObjectSameIsland(_position))
        {
            return true;
        }

        return false;
    }

    private bool isPlayerOnValidLayer()
    {
        if (Physics.Raycast(character_controller.transform.position + Vector3.up, Vector3.down, 2f, walkable_cant_place_layer))
        {
            Debug.Log("On a layer where the player doesnt let me place an object.");
            return false;
        }

        return true;
    }

    //RELATED to bone placement
    private void SelectBone() //change the bone to equipp
    {
        switch (equipped_go.GetComponent<IEquippable>().TypeBoneObject)
        {
            case TYPE_BONE_OBJECT.RIGHT_HAND:
                bone_to_use = HandBoneRight;
                break;

            case TYPE_BONE_OBJECT.HEAVY_FRONT_BOTH:
                bone_to_use = HandBoneHeavy;
                // Only this overload sets the waterjet animator flags; the overload that takes a
                // bone type does not.
                SetAnimatorWaterjetEquip();
                break;

            case TYPE_BONE_OBJECT.HEAVY_BACK_BOTH:
                bone_to_use = HandBoneHeavy;
                break;
            default:

                bone_to_use = HandBoneHeavy;
                break;
        }

    }

    private void SelectBone(TYPE_BONE_OBJECT _type_bone) //change the bone to equipp
    {
        switch (_type_bone)
        {
            case TYPE_BONE_OBJECT.RIGHT_HAND:
                bone_to_use = HandBoneRight;
                break;

            case TYPE_BONE_OBJECT.HEAVY_FRONT_BOTH:
                bone_to_use = HandBoneHeavy;
                break;

            case TYPE_BONE_OBJECT.LEFT_HAND:
                bone_to_use = HandBoneLeft;
                break;

            case TYPE_BONE_OBJECT.HEAVY_BACK_BOTH:
                bone_to_use = HandBoneHeavy;
                break;
            default:

                bone_to_use = HandBoneHeavy;
                break;
        }

    }

    public void PlaceObjectInIsland(GameObject _aux_go)
    {
        if (Singleton.Instance.MirrorManager.IsInMirrorMode)
        {
            _aux_go.transform.SetParent(Singleton.Instance.MirrorManager.transform);
        }
        //EN MODO NORMAL
        else if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.NORMAL)
        {
            if (prev_parent_object_taken_in_island == null)
            {
                // With no stored parent, the object goes under the current island's custom
                // objects; outside normal mode with no SCavesLogic, it keeps the parent it already
                // has.
                _aux_go.transform.SetParent(character_manager.CurrentIsland.GetComponent<IslandGenerator>().parent_custom_objects.transform);

            }
            else
            {
                _aux_go.transform.SetParent(prev_parent_object_taken_in_island);
            }
        }
        else
        {
            SCavesLogic caves_logic = character_manager.CurrentIsland.GetComponent<SCavesLogic>();

            if (caves_logic != null)
            {
                _aux_go.transform.SetParent(caves_logic.ActivePuzzleShadow.ParentBoxesToPlace);

                caves_logic.ActivePuzzleShadow.AddComponentToBox(_aux_go);
            }
        }


        // The object still held here gets to adjust the placed copy; UnequipObject is called after
        // this method, so equipped_go still exists at this point.
        if(equipped_go != null && equipped_go.GetComponentInChildren<IEquippable>() != null)
        {
            equipped_go.GetComponentInChildren<IEquippable>().CustomPlacement(_aux_go);
        }
    }

    public void PlaceObjectInFront(GameObject _object_to_place, bool _call_custom_placement = true)
    {
        // pos_to_place_is_land has to be reset before every search because the recursion sets it
        // to false on the first miss and never sets it back.
        pos_to_place_is_land = true;
        RecursivePlacementInfront(character_manager.PlayerFollow.position + character_manager.PlayerFollow.forward * distance_to_place_front, ref _object_to_place, 0);

        Vector3 aux_pos = _object_to_place.transform.position;

        _object_to_place.transform.position = Vector3.zero;
        _object_to_place.transform.rotation = Quaternion.identity;
        // Only the offset caused by the rotation is wanted, so the object is first moved to the
        // origin with no rotation: the point 0.5 up its local up axis then depends on the rotation
        // alone.
        Vector3 aux_half_box1 = _object_to_place.transform.position + _object_to_place.transform.up * 0.5f;
        Quaternion aux_rot = GetFinalRotationToPlace(false);

        _object_to_place.transform.rotation = aux_rot;
        Vector3 aux_half_box2 = _object_to_place.transform.position + _object_to_place.transform.up * 0.5f;

        // diff is how far the half-height point moves when the rotation is applied. Example: if
        // the rotation turns up into right, half_box1 is (0,0.5,0) and half_box2 is (0.5,0,0), so
        // diff is (0.5,-0.5,0).
        Vector3 diff = aux_half_box2 - aux_half_box1;

        // Subtracting diff makes the rotation act as if it turned around the point 0.5 above the
        // pivot rather than around the pivot, so a box turned on its side stays over the spot the
        // recursive search found.
        _object_to_place.transform.position = aux_pos + diff * -1;
        _object_to_place.transform.rotation = aux_rot;

        if (_call_custom_placement)
        {
            ICustomPlacement[] aux_custom_placement_array = _object_to_place.GetComponentsInChildren<ICustomPlacement>();
            for (int i = 0; i < aux_custom_placement_array.Length; i++)
            {
                aux_custom_placement_array[i].CustomPlacement(false);

            }
        }
    }

    //FOR A SPECIFIC POSITION
    public void PlaceInSpecificPosition(GameObject _object_to_place, Vector3 _position_to_place)
    {
        LayerMask available_layers = (1 << LayerMask.NameToLayer("IslandTerrain"));
        Ray aux_ray = new Ray(_position_to_place + Vector3.up, Vector3.down);
        RaycastHit aux_raycast_info;
        // The ray starts 1 above the target and reaches 5, so ground from 1 above to 4 below is
        // found. With no hit the raw position is used.
        if (Physics.Raycast(aux_ray, out aux_raycast_info, 5f, available_layers))
        {
            _object_to_place.transform.position = aux_raycast_info.point;
            _object_to_place.transform.rotation = Quaternion.identity;
        }
        else
        {
            _object_to_place.transform.position = _position_to_place;
            _object_to_place.transform.rotation = Quaternion.identity;
        }
    }

    //FUNCTION TO GET THE FINAL ROTATION DEPENDING IF YOU HAVE ROTATED OR NOT AND CHECKING IF THIS IS THE GHOST PLACEMENT OR NOT
    private Quaternion GetFinalRotationToPlace(bool _ghost_placemet)
    {
        Transform aux_actual_transform;
        Vector3 aux_vector_1;
        Vector3 aux_vector_2;

        aux_actual_transform = character_controller.ObjectPlacement.GhostPlacement.object_to_place.transform;


        //SI NO HEMOS ROTADO NINGUN OBJETO, VA TODO EN RELACION A QUAT IDENTITY (QUIERE DECIR QUE COMO EL JUGADOR NO ROTA EN Y, POSICIONARA SI O SI EN ESTA CONDICION EN X MAYOR EL OBJETO
        if (!object_has_been_rotated)
        {
            //POSITIONING
            if (_ghost_placemet)
            {
                aux_vector_1 = TGScriptUtils.GetClosestTransformVector(aux_actual_transform, Vector3.up);
                aux_vector_2 = TGScriptUtils.GetClosestTransformVector(aux_actual_transform, Vector3.forward);
            }
            else
            {
                aux_vector_1 = TGScriptUtils.GetClosestTransformVector(character_controller.transform, Vector3.up);
                aux_vector_2 = character_controller.transform.forward;
            }

            // The same aligned vectors are used in both branches. The only difference is the
            // starting rotation: the player's when nothing was rotated, the held object's
            // otherwise.
            return TGScriptUtils.GetAlignedRotationWithVector(character_controller.transform.rotation, aux_vector_2, aux_vector_1, false);
        }
        else //SI ROTAMOS OBJETO, YA QUE HEMOS ROTADO, TIENE QUE EXISTIR UN OBJETO SI O SI
        {
            if (_ghost_placemet)
            {
                aux_vector_1 = TGScriptUtils.GetClosestTransformVector(aux_actual_transform, Vector3.up);
                aux_vector_2 = TGScriptUtils.GetClosestTransformVector(aux_actual_transform, Vector3.forward);
            }
            else
            {
                aux_vector_1 = TGScriptUtils.GetClosestTransformVector(character_controller.transform, Vector3.up);
                aux_vector_2 = character_controller.transform.forward;
            }

            return TGScriptUtils.GetAlignedRotationWithVector(equipped_go.transform.rotation, aux_vector_2, aux_vector_1, false);
        }
    }

    //FUNCTION TO PLACE RECURSIVELY AN OBJECT IN FRONT OF YOU
    //WHY ? BECAUSE THE DYNAMIC LAND ALGORITHM SOMETIMES EXTENDS THE TERRAIN OUTSIDE THE ISLAND, AND IF YOU PLACE AT LEAST 
    //ONE PART OF THE BOX (AT THE FEET LVL) ON TOP OF AN ISLAND, IT WILL BE PLACED AND THATS WRONG BECAUSE THE IDEA IS THAT THE WHOLE
    // BOX IS ON TO OF THE ISLAND, SO THIS ALGORITHM RECURSE WITH LITTLE STEPS BEHIND YOU FORWARDS UNTIL 2 THINGS CAN HAPPEN:
    //1 - YOUR COMPLETE BOX CAN BE PLACED ON TOP OF AN ISLAND
    //2 - THE ALGORITHM HAS MADE A MAX NUMBER OF ITERATIONS
    //IF THAT IS THE CASE THEN THE ALGORITHM WILL MOVE THe OBJECT BACK TO THE REAL POSITION OF YOU
    private void RecursivePlacementInfront(Vector3 _pos_to_try, ref GameObject _obj_place, int _times_done)
    {

        // Each step moves 0.05 back toward the player, so 30 steps move at most 1.5, which covers
        // the default front distance of 1.25; past that the object is put on the ground under the
        // player.
        if (_times_done >= max_times_recursive)
        {
            Debug.Log("MAX");
            ForceLastOk(ref _obj_place);
            return;
        }

        Ray aux_ray = new Ray(_pos_to_try + Vector3.up, Vector3.down);
        RaycastHit aux_raycast_info;

        if (Physics.Raycast(aux_ray, out aux_raycast_info, 3f, (int)valid_mask_placement))
        {
            float aux_diff = Mathf.Abs(aux_raycast_info.point.y - player_transform.transform.position.y);
            // A hit counts only when the ground is within 0.1 of the player's height, so ground
            // that is higher or lower is treated like a miss and the search steps back.
            if (aux_diff < 0.1f)
            {
                // pos_to_place_is_land stays true only if the very first try hit; after any miss
                // the position is pulled half a unit closer to the player and the player is pushed
                // back 1.2 so the two do not overlap.
                if (pos_to_place_is_land)
                {
                    _obj_place.transform.position = _pos_to_try;
                }
                else
                {
                    _obj_place.transform.position = _pos_to_try - player_transform.forward * 0.5f;

                    character_controller.transform.position -= player_transform.forward * (1.2f);
                }

            }
            else
            {
                // Any miss makes the whole attempt count as not on land, even if a later step
                // hits.
                pos_to_place_is_land = false;
                Vector3 aux_new_pos = _pos_to_try + -player_transform.forward * 0.05f;
                RecursivePlacementInfront(aux_new_pos, ref _obj_place, _times_done + 1);

            }
        }
        else
        {
            pos_to_place_is_land = false;
            Vector3 aux_new_pos = _pos_to_try + -player_transform.forward * 0.05f;

            // When the next step comes within 0.1 of the player, the search stops early and uses
            // the same pull-back instead of going behind the player.
            if (Vector3.Distance(aux_new_pos, player_transform.position) < 0.1f)
            {
                _obj_place.transform.position = _pos_to_try - player_transform.forward * 0.5f;
                character_controller.transform.position -= player_transform.forward * (1.2f);

            }
            else
            {
                RecursivePlacementInfront(aux_new_pos, ref _obj_place, _times_done + 1);
            }


        }
    }

    //IF THE RECURSIVE PLACE IS OUT OF THE ISLAND -  ITS PLACED EQUAL TO THE PLAYER POSITION
    private void ForceLastOk(ref GameObject _go)
    {
        Ray aux_ray = new Ray(character_manager.PlayerFollow.position + Vector3.up, Vector3.down);
        RaycastHit aux_raycast_info;

        // Layer 8 is hard-coded here instead of looked up by name; if nothing on it is found the
        // object keeps whatever position it had.
        LayerMask available_layers = (1 << 8);

        if (Physics.Raycast(aux_ray, out aux_raycast_info, 3f, available_layers))
        {
            _go.transform.position = aux_raycast_info.point;
        }
    }

    //ROTATION FUNCTION
    public void RotateObjectHorizontal()
    {
        if (equipped_go != null)
        {
            if (!equipped_go.GetComponentInChildren<IEquippable>().CanBeRotated)
            {
                return;
            }

            AkSoundEngine.PostEvent("EBoxRotate", gameObject);

            prev_pos = equipped_go.transform.position;
            prev_quat = equipped_go.transform.rotation;

            // The axis is the box axis closest to the player's up; the -90 below turns the
            // opposite way to the vertical rotation's 90.
            Vector3 aux_closest = TGScriptUtils.GetClosestTransformVector(equipped_go.transform, character_controller.transform.up);

            // The rotation is only tried out here on equipped_go to work out the target pose; the
            // pose is copied into object_aux_rotations and equipped_go is put back, so Update can
            // blend to it instead of snapping.
            equipped_go.transform.RotateAround(equipped_go.transform.position + equipped_go.transform.up * 0.5f, aux_closest, -90);

            object_aux_rotations.transform.localPosition = equipped_go.transform.localPosition;
            object_aux_rotations.transform.localRotation = equipped_go.transform.localRotation;


            // Restoring the old pose is needed because UpdateEquipedObjectToDesiredRotation lerps
            // from the current pose to object_aux_rotations; without it the object would jump
            // straight to the new rotation.
            equipped_go.transform.position = prev_pos;
            equipped_go.transform.rotation = prev_quat;

            // Once this is set, GetFinalRotationToPlace aligns from the object's own rotation
            // instead of the player's until the next equip resets it.
            object_has_been_rotated = true;
        }
    }

    public void RotateObjectVertical()
    {
        if (equipped_go != null)
        {
            if (!equipped_go.GetComponentInChildren<IEquippable>().CanBeRotated)
            {
                return;
            }

            AkSoundEngine.PostEvent("EBoxRotate", gameObject);

            prev_pos = equipped_go.transform.position;
            prev_quat = equipped_go.transform.rotation;

            Vector3 aux_closest = TGScriptUtils.GetClosestTransformVector(equipped_go.transform, character_controller.transform.right);

            // The pivot is the middle of the box, 0.5 up its local up axis, so a unit box turns in
            // place; the axis is the box axis closest to the player's right, so the turn is always
            // a quarter turn about one of the box's own axes.
            equipped_go.transform.RotateAround(equipped_go.transform.position + equipped_go.transform.up * 0.5f, aux_closest, 90);

            object_aux_rotations.transform.localPosition = equipped_go.transform.localPosition;
            object_aux_rotations.transform.localRotation = equipped_go.transform.localRotation;


            equipped_go.transform.position = prev_pos;
            equipped_go.transform.rotation = prev_quat;

            object_has_been_rotated = true;
        }
    }

    private void UpdateEquipedObjectToDesiredRotation()
    {
        // With speed_rotate at 50 and a 60 fps frame, the lerp factor is about 0.83, so the object
        // reaches the target pose within a few frames; a factor above 1 is clamped by Lerp, so at
        // low frame rates it snaps.
        equipped_go.transform.localPosition = Vector3.Lerp(equipped_go.transform.localPosition, object_aux_rotations.transform.localPosition, speed_rotate * Time.deltaTime);

        equipped_go.transform.localRotation = Quaternion.Lerp(equipped_go.transform.localRotation, object_aux_rotations.transform.localRotation, speed_rotate * Time.deltaTime);

    }

    public void UseObjectEquipped()
    {
        if (equipped_go != null)
        {
            IEquippable aux_port_cast = equipped_go.GetComponent<IEquippable>();
            if (aux_port_cast != null)
            {
                if (aux_port_cast.CanUse())
                {
                    aux_port_cast.Use();
                }
            }
        }
    }

    //THE GO WILL APPEAR EXACTLY WHERE IT WAS
    public void UnequipObject()
    {
        if (equipped_go == null && equipped_special_go == null)
        {
            return;
        }

        // Both animator layers are reset whatever was held, since the code does not track which
        // one was turned on.
        SetAnimatorUnequipObject();
        SetAnimatorWaterjetUnequip();

        if (equipped_go != null)
        {
            if (equipped_go.GetComponent<IEquippable>() != null)
            {
                equipped_go.GetComponent<IEquippable>().OnUnEquipp(this);
            }
            else
            {
                Debug.LogError("Object equipped not IEquipable");
            }
        }


        //EVENT FOR THE EQUIPMENT STATES
        LaunchSoundEvents();

        //RETURN TO PREVIOUS STATE
        ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.NONE);

        // The dummy pivot is the parent of equipped_go, so it is destroyed as well to leave
        // nothing under the bone.
        if (dummy_place != null) Destroy(dummy_place);
        if (equipped_go != null) Destroy(equipped_go);

        equipped_go = null;
        equipped_special_go = null;
        AssetEquipped = null;

        if (OnObjectUnEquipped != null)
            OnObjectUnEquipped.Invoke();
    }

    //THIS SOUNDS ARE LAUNCH FROM THE BOX POSTION - WHO HAS THE SCRIPT ATTACHED
    //CLIMB BOX AND BOX PULL - X3 SOUNDS
    private void LaunchSoundEvents()
    {
        // A held box plays its own sound from its position; other objects use the generic
        // pick-and-drop event on the player.
        if (box_script_object_equipped != null)
        {
            box_script_object_equipped.LaunchSoundEvent();
        }
	else
	{
            AkSoundEngine.PostEvent ("EObjectPickAndDrop", Singleton.Instance.CharacterController.gameObject);
	}
    }

    //ANIMATOR FUNCTIONS
    public void SetAnimatorEquipObject()        //CARRY OBJECT EQUIP/UNEQUIP
    {
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["ObjectEquipment"], 1.0f, 0.25f);
        animator_manager.SetObjectEquipped(true);
    }

    public void SetAnimatorUnequipObject()      //CARRY OBJET EQUIP / UNEQUIP
    {
        animator_manager.SetObjectEquipped(false);
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["ObjectEquipment"], 0.0f, 0.25f);
    }

    public void SetAnimatorWaterjetEquip()      //WATERJET EQUIP / UNEQUIP
    {
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["HeavyObjectEquipment"], 1.0f, 0.25f);
        animator_manager.SetBool(animator_manager.AnimatorHashId.heavy_object_equip_bool,true);

    }

    public void SetAnimatorWaterjetUnequip()    //WATERJET EQUIP / UNEQUIP
    {
        animator_manager.SetBool(animator_manager.AnimatorHashId.heavy_object_equip_bool, false);
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["HeavyObjectEquipment"], 0.0f, 0.25f);

    }
    #endregion
}
