using UnityEngine;

public class IOBasicObject : MonoBehaviour, IInteractive, SISaveElement 
{

    #region private serialized 
    //is a boolean, if is a big bloc or hard to go object no inside any height trigger
    bool is_inside_trigger;
    //whether the character in range is at the same height
    bool is_in_height_range;
    [SerializeField]
    //object needed to interact
    protected ObjectAsset object_needed_to_interact;
    [SerializeField]
    //root of the object, used to deactivate or destroy it
    public Transform root_transform;
    #endregion 

    [SerializeField]
    protected SBasicObjectData object_data = new SBasicObjectData ();
    protected IslandTile linked_tile;
    //can only interact with carry
    protected bool can_interact_carry;
    //can interact with mirror too?
    private bool can_interact_with_mirror =false;
    bool can_be_modified = true;
    SCharacterManager character_in_range;

    #region  PROPERTIES
    /// <summary>
    /// Reading goes through a bool conversion on can_interact_data, while writing sets its
    /// can_interact field.
    /// </summary>
    public bool CanInteract { 
        get { 
            return (bool)object_data.can_interact_data; 
        } 
        set { 
            object_data.can_interact_data.can_interact = value; 
        }
    }

    //return if is inside trigger
    protected bool IsInsideTrigger
    {
        get { return is_inside_trigger; }
    }

    //virtual property: to see if the object is height dependant
    protected virtual bool IsHeightDependant
    {
        get { return true; }
    }

    protected virtual bool CanUseInWater
    {
        get {return false;}
    }

    //virtual proeprty: to indicate de interace ui to show
    public virtual TYPE_UI_INTERACT TypeInteractUI
    {
        get { return TYPE_UI_INTERACT.NONE; }
    }

    //virtual properties, to indicate if this object can be interacted with CARRY state
    protected virtual bool CanInteractWithCarry
    {
        // The base getter always returns false, so the setter's field is never read here;
        // subclasses override the getter.
        get
        {
            return false;
        }
        set
        {
            can_interact_carry = value;
        }
    }

    protected virtual bool CanInteractWithMirror
    {
        get
        {
            // Returns the field, which defaults to false, so mirror characters cannot interact unless
            // a subclass overrides it.
            return can_interact_with_mirror;
        }
    }
    public virtual SBaseSaveData DataToSave
    {
        get
        {            
            return object_data;
        }
    }

    //describes if this IOBasicObject will be int savemanager elements list or just ignored..
    public bool CanBeModified
    {
        get
        {
            return can_be_modified;
        }
        set
        {
            can_be_modified = value;
        }
    }

    #endregion
    public TYPE_UI_INTERACT especial_ui = TYPE_UI_INTERACT.NONE;

    #region CLASS IMPLEMENTATION


    public void SetLinkedTile(IslandTile _tile)
    {
        linked_tile = _tile;
    }

    //inherits from monobehaviour
    public virtual void Start()
    {
        //set can interact on to true in all situations..
        object_data.can_interact_data.can_interact = true;
    } 

    public virtual void Update()
    {
        // Height is polled every frame while inside the trigger, because climbing or dropping
        // changes SameHeight without firing any trigger event.
        if (!IsHeightDependant)
        {
            return;
        }
        else
        {
            if (is_inside_trigger)
            {
                if(character_in_range==null)
                {
                    return;
                }

                if (is_in_height_range)
                {
                    if (!character_in_range.CharacterController.SameHeight(this.transform.position))
                    {
                        is_in_height_range = false;
                        ExitsHeightRange();
                    }
                }
                else
                {                     
                    if (character_in_range.CharacterController.SameHeight(this.transform.position))
                    {
                        is_in_height_range = true;
                        EntersHeightRange();
                    }
                }
            }                        
        }
    }

    /// <summary>
    /// HERE THERE IS THE LOGIC WHEN PLAYER ENTERS HEIGHT RANGE OF THIS OBJECT..
    /// </summary>
    void EntersHeightRange()
    {
        if (!CanInteract)
        {
            return;
        }
        if(character_in_range==null)
        {
            return;
        }
        if (!character_in_range.EquipManager.CanPickObjects)
        {
            return;
        }
        // With carry interaction disabled, the player must be in the NONE equip state with
        // nothing equipped.
        if (!CanInteractWithCarry)
        {
            if (character_in_range.EquipManager.ActualState.MyState != SCharacterEquipState.TYPE_EQUIPPED.NONE || character_in_range.EquipManager.HasObjectEquipped)
            {
                return;
            }
        }
        character_in_range.WorldInteraction.ObjectEnters(this.gameObject, SPlayerStateMachine.PLAYERSTATE.NORMAL);
    }

    void ExitsHeightRange()
    {
        // Assumes character_in_range is set; Update only calls this after checking it.
        character_in_range.WorldInteraction.ObjectExit(this.gameObject, SPlayerStateMachine.PLAYERSTATE.NORMAL);
    }
    /// <summary>
    /// this is used in slow mode... to prevent the bug to show the object and put "E" UI
    /// </summary>
    public void ForceResetBoolIsInside()
    {
        is_inside_trigger = false;
    }

    /// <summary>
    /// lets return if the object needed is equipped, if we do not need any we can return true too..
    /// </summary>
    /// <returns></returns>
    public bool IsObjectNeededEquipped()
    {
        if (object_needed_to_interact != null)
        {
            return Singleton.Instance.InventoryManager.HasEspecificObject(object_needed_to_interact);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// this method makes the object go away.. only desactives it...
    /// </summary>
    public void DeactivateObject()
    {
        if (root_transform != null)
        {
            root_transform.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// DESTROY THE OBJECT IF IS NEEDED BY SCRIPTS OR DEBUG PURPOSES
    /// </summary>
    public void DestroyObject()
    {
        if (root_transform != null)
        {
            //we have to watch if automatic call... try to find
            SBaseBox possible_box = root_transform.GetComponentInChildren<SBaseBox>();
            if(possible_box!=null)
            {
                possible_box.DestroyBaseBox();
            }
            Destroy(root_transform.gameObject);
        }
        else
        {
            Destroy(this.gameObject);              
        }
    }

    public void BlockInteract()
    {
        CanInteract = false;
        //when we block the interact of an object we should tall the state machine to retouch something
        if (character_in_range != null)
        {
            // The object is reported with the player's current state, so the interaction system
            // can update the prompt for that state.
            character_in_range.WorldInteraction.ObjectExit(this.gameObject, Singleton.Instance.PlayerStateMachine.PlayerState);
        }
    }

    public void EnableInteract()
    {
        CanInteract = true;
        if (character_in_range != null)
        {
            character_in_range.WorldInteraction.ObjectEnters(this.gameObject, Singleton.Instance.PlayerStateMachine.PlayerState);
        }
    }

    private void OnMouseUp()
    {
    }

    protected void BlockPlayerInFilledButton()
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
    }

    protected void ReleasePlayerInFilledButton()
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
    }

    public virtual void InteractWithPlayer(SCharacterManager _character)
    {
        // Runs any first time tutorial and plays the UI press animation; subclasses add the real
        // interaction.
        if (GetComponent<SFirstTimeUseTutorial>() != null)
        {
            GetComponent<SFirstTimeUseTutorial>().DoTutorialText();
        }
        //simulating the button has been pressed
        Singleton.Instance.UI_Manager.DoCompleteAnimationOnActualUI();
    }

    public virtual void InteractWithBoat()
    {        
    }

    /// <summary>
    /// CALLS A UI ENTERS THE POINT RANGE BY BT WITH PLAYER
    /// </summary>
    public virtual void EnterRangeWithPlayer()
    {
    }
    public virtual void EnterRangeWithBoat()
    {
    }

    public virtual void OutRange()
    {
    }

    public virtual void OnTriggerEnter(Collider _object)
    {        
        if (!CanInteract)
        {
            return; 
        }
        //check if is the character -- magic strings.. but its temporar
        if (_object.transform.tag != "PlayerInteraction" && _object.transform.tag != "BoatInteraction") return;

        // new_character can be null; in that case the singleton character controller and world
        // interaction are used instead.
        SCharacterManager new_character = _object.GetComponentInParent<SCharacterManager>();
        //so if not main character we cannot interact unless we said other..
        if(new_character!=null)
        {
            if (!CanInteractWithMirror && !new_character.IsMainCharacter)
            {
                return;
            }
        }

        if (!CanInteractWithCarry && new_character!=null)
        {
            if (new_character.EquipManager.ActualState.MyState != SCharacterEquipState.TYPE_EQUIPPED.NONE || new_character.EquipManager.HasObjectEquipped)
            {
                return;
            }
        }
        //lets say we have to be in normal state too to interact with world objects... temporarry hard to check normal state
        if(new_character!=null)
        {
            if (new_character.CharacterStateEnum == SCharacterBaseState.CHARACTER_STATE.SWIM && CanUseInWater == false)
            {
                return;
            }
        }
        if (_object.transform.tag=="PlayerInteraction")
        {
            is_inside_trigger = true;            
            if (IsHeightDependant)
            {
                if(new_character!=null)
                {
                    // When the player is at a different height, the character is still stored so
                    // Update can raise EntersHeightRange once the heights match.
                    if (!new_character.CharacterController.SameHeight(this.transform.position))
                    {
                        is_in_height_range = false;
                        character_in_range = new_character;
                        return;
                    }
                }
                else if (!Singleton.Instance.CharacterController.SameHeight(this.transform.position))
                      {
                  is_in_height_range = false;
                  return;
                  }
            }
            {
                is_in_height_range = true;
                character_in_range = new_character;
                if(new_character!=null)
                {
                    new_character.WorldInteraction.ObjectEnters(this.gameObject,SPlayerStateMachine.PLAYERSTATE.NORMAL);
                }
                else
                {
                    Singleton.Instance.WorldInteraction.ObjectEnters(this.gameObject, SPlayerStateMachine.PLAYERSTATE.NORMAL);
                }
                EnterRangeWithPlayer();
            }
        }
        // Boat entries skip the height checks entirely.
        if( _object.transform.tag == "BoatInteraction")
        {
            Singleton.Instance.WorldInteraction.ObjectEnters(this.gameObject, SPlayerStateMachine.PLAYERSTATE.ONBOAT);
            EnterRangeWithBoat();
        }
    }

    public virtual void OnTriggerExit(Collider _object)
    {
        // Reset on every exit, boats included, so Update must detect the height match again.
        is_in_height_range = false;
        SCharacterManager new_character = _object.GetComponentInParent<SCharacterManager>();
        if (_object.transform.tag=="PlayerInteraction")
        {
            is_inside_trigger = false;
            if(new_character!=null)
            {
                new_character.WorldInteraction.ObjectExit(this.gameObject,SPlayerStateMachine.PLAYERSTATE.NORMAL);
            }
            else
            {
                Singleton.Instance.CharacterManager.WorldInteraction.ObjectExit(this.gameObject,SPlayerStateMachine.PLAYERSTATE.NORMAL);
            }
            // Cleared after ObjectExit, because the exit call needs the character.
            character_in_range = null;
            OutRange();
        }
        if( _object.transform.tag == "BoatInteraction")
        {
            Singleton.Instance.WorldInteraction.ObjectExit(this.gameObject, SPlayerStateMachine.PLAYERSTATE.ONBOAT);
            OutRange();
        }
    }

    public virtual void ShowUI()
    {
        // In mirror mode the prompt goes to the main UI or the mirror UI depending on which
        // character is in range; nothing is shown if none is.
        if(Singleton.Instance.MirrorManager.IsInMirrorMode)
        {
            if(character_in_range!=null)
            {
                if(character_in_range.IsMainCharacter)
                {
                    if (especial_ui != TYPE_UI_INTERACT.NONE)
                    {
                        Singleton.Instance.UI_Manager.SetVisibleInteract(true, especial_ui, true, true);
                    }
                    else
                    {
                        Singleton.Instance.UI_Manager.SetVisibleInteract(true, TypeInteractUI, true, true);
                    }
                }
                else
                {
                    if (especial_ui != TYPE_UI_INTERACT.NONE)
                    {
                        Singleton.Instance.MirrorManager.UIInteractMirror.SetVisibleInteract(true, especial_ui, true, true);
                    }
                    else
                    {
                        Singleton.Instance.MirrorManager.UIInteractMirror.SetVisibleInteract(true, TypeInteractUI, true, true);
                    }
                }
            }
        }
        else
        {
            if (especial_ui != TYPE_UI_INTERACT.NONE)
            {
                Singleton.Instance.UI_Manager.SetVisibleInteract(true, especial_ui, true, true);
            }
            else
            {
                Singleton.Instance.UI_Manager.SetVisibleInteract(true, TypeInteractUI, true, true);
            }
        }
    }

    public virtual void HideUI()
    {
        if(Singleton.Instance.MirrorManager.IsInMirrorMode)
        {
            if (character_in_range != null)
            {
                if (character_in_range.IsMainCharacter)
                {
                    if (especial_ui != TYPE_UI_INTERACT.NONE)
                    {
                        Singleton.Instance.UI_Manager.SetVisibleInteract(false, especial_ui, true, true);
                    }
                    else
                    {
                        Singleton.Instance.UI_Manager.SetVisibleInteract(false, TypeInteractUI, true, true);
                    }
                }
                else
                {
                    if (especial_ui != TYPE_UI_INTERACT.NONE)
                    {
                        Singleton.Instance.MirrorManager.UIInteractMirror.SetVisibleInteract(false, especial_ui, true, true);
                    }
                    else
                    {
                        Singleton.Instance.MirrorManager.UIInteractMirror.SetVisibleInteract(false, TypeInteractUI, true, true);
                    }
                }
            }
            else // if not who is! we reset both.
            {
                if (especial_ui != TYPE_UI_INTERACT.NONE)
                {
                    Singleton.Instance.MirrorManager.UIInteractMirror.SetVisibleInteract(false, especial_ui, true, true);
                }
                else
                {
                    Singleton.Instance.MirrorManager.UIInteractMirror.SetVisibleInteract(false, TypeInteractUI, true, true);
                }
                if (especial_ui != TYPE_UI_INTERACT.NONE)
                {
                    Singleton.Instance.UI_Manager.SetVisibleInteract(false,especial_ui,true,true);
                }
                else
                {
                    Singleton.Instance.UI_Manager.SetVisibleInteract(false, TypeInteractUI, true, true);
                }
            }
        }
        else
        {
            if (especial_ui != TYPE_UI_INTERACT.NONE)
            {
                Singleton.Instance.UI_Manager.SetVisibleInteract(false, especial_ui, true, true);
            }
            else
            {
                Singleton.Instance.UI_Manager.SetVisibleInteract(false, TypeInteractUI, true, true);
            }
        }        
    }
    #endregion

    #region SISaveManager Interface functions
    public virtual void SaveElement()
    {
        // The data takes its state from this transform before it is saved.
        if (DataToSave != null)
        {
            DataToSave.PrepareToSave(this.transform);
        }
        else
        {
            Debug.LogError("Data to save == null");
        }
    }

    public virtual void LoadElement()
    {        
        // Objects without an SGUID keep the serialized object_data.
        if (GetComponent<SGUID>() != null)
        {
            SBaseSaveData loaded_data = Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID);

            if (loaded_data == null)
            {
                string island_error= string.Empty;
                if (GetComponentInParent<IslandGenerator>() != null)
                {
                    island_error = GetComponentInParent<IslandGenerator>().name;
                }
                Debug.LogError("Data received from load is null in transform " + this.name + island_error);
                return;
            }
            
            // The cast throws if the saved data is another subclass, so the null check below only
            // covers a null cast result.
            object_data = (SBasicObjectData)loaded_data;

            if (object_data == null)
            {
                object_data = new SBasicObjectData();
                object_data.can_interact_data.can_interact = true;
            }          
        }
    }

    #endregion
}
