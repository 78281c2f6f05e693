using UnityEngine;

/// <summary>
/// Base class that contains all the methods that
/// will be implemented by the differents character states
/// </summary>
public class SCharacterBaseState
{
    #region Public Attributes

    protected InventoryEquipment inventory_equipment = null;
    #endregion

    #region Enums
    /// <summary>
    /// Values go by position and the default 0 is NORMAL, so add new states only at the end.
    /// </summary>
    public enum CHARACTER_STATE
    {
        NORMAL,
        CROUCH,
        STEALTH,
        CLIMB,
        CLIMB_LADDER,
        FASTCLIMB,
        FALL,
        AIMING,
        WAVE,
        THROW,
        INVENTORY,
        COLLECT,
        SETCAMP,
        CRAFT,
        BOAT,
        QA,
        SCRIPT,
        PUSH,
        EMERGE,
        BLOCKED,
        CARRYING,
        SWIM,
        SPYGLASS,
        CUSTOMIZEBOAT,
        PICKUP,
        PRECISEPLACEMENT,
        CLIMB_TOWER,
        HOSE,
        POLAROID,
        PETANIMAL,
        TALKING_GUARDIANS,
        BOW,
        BALLOON,
        PARACHUTE,
        PULL_OBJECTS,
        WATER_CAN,
		GUITAR,
		FEED,
		INTRO,
        MIRROR
    }

    /// <summary>
    /// Never assigned, so the base MyState is NORMAL unless a subclass overrides it.
    /// </summary>
    private CHARACTER_STATE my_state = 0;
    #endregion

    #region Constructor

    /// <summary>
    /// Constructor with parameters
    /// </summary>
    /// <param name="_character_manager">Reference to the SCharacterManager</param>
    /// <param name="_character_controller">Reference to the SCharacterController</param>
    /// <param name="_animator_manager">Reference to the SAnimatorManager</param>
    /// <param name="_camera_controller">Reference to the SCameraController</param>
    public SCharacterBaseState(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller)
    {
        CharacterManager = _character_manager;
        CharacterController = _character_controller;
        AnimatorManager = _animator_manager;
        CameraController = _camera_controller;

        // Read from the singleton at construction, so the inventory manager must exist before any
        // state is built.
        inventory_equipment = Singleton.Instance.InventoryManager.Inventory_Equipment;
    }

    #endregion

    #region Properties
    /// <summary>
    /// CHARACTER_STATE property that represents the actual state of this character state
    /// </summary>
    public virtual CHARACTER_STATE MyState
    {
        get
        {
            return my_state;
        }
    }

    public SCharacterManager CharacterManager { get; set; }

    /// <summary>
    /// Character controller to pass the information to the character
    /// </summary>
    public SCharacterController CharacterController { get; set; }

    /// <summary>
    /// Character animator to pass the information to the character
    /// </summary>
    public SAnimatorManager AnimatorManager { get; set; }

    /// <summary>
    /// Camera controller to pass the information to the camera
    /// </summary>
    public SCameraController CameraController { get; set; }

    /// <summary>
    /// The MonoBehaviour who is calling this methood
    /// </summary>
    public MonoBehaviour WhoCalledMe { get; set; }

    /// <summary>
    /// Reference to the previous state of the character, needed for return of it
    /// </summary>
    public SCharacterBaseState PreviousState { get; set; }
    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Method called when you actually enter to this state
    /// </summary>
    public virtual void OnEnterState()
    {

    }

    /// <summary>
    /// Method that is called while the character is currently in this state
    /// </summary>
    public virtual void StateUpdate()
    { }

    /// <summary>
    /// Fixed-step counterpart of StateUpdate; physics movement belongs here.
    /// </summary>
    public virtual void StateFixedUpdate()
    { }

    /// <summary>
    /// Method called when you can exit this state
    /// </summary>
    public virtual void OnExitState()
    { }

    /// <summary>
    /// CallBack function, needed for using coroutines
    /// </summary>
    public virtual void CallBack()
    {

    }
    #endregion

    #region Button Down
    public virtual void ButtonA()
    {

    }

    public virtual void ButtonX()
    {
    }

    public virtual void ButtonY()
    {
    }

    /// <summary>
    /// By default B unequips the inventory object if one is equipped; states that override it lose
    /// this unless they call base.
    /// </summary>
    public virtual void ButtonB()
    {
        if (inventory_equipment.ObjectEquipped != null)
        {
            inventory_equipment.UnEquippObject();
        }
    }

    public virtual void LeftButton()
    {

    }
    public virtual void RightButton()
    {

    }

    /// <summary>
    /// Trigger and keyboard handlers come in matching down and up pairs; states that act on down
    /// should also handle up so held modes are reset.
    /// </summary>
    public virtual void LeftTriggerDown()
    {

    }

    public virtual void LeftTriggerUp()
    {

    }

    public virtual void RightTriggerDown()
    {

    }

    public virtual void RightTriggerUp()
    {

    }

    public virtual void ButtonSelect()
    {

    }

    /// <summary>
    /// Method that will be called when the player uses the input "LeftPad"
    /// </summary>
    public virtual void LeftPadDown()
    {
    }

    /// <summary>
    /// Method that will be called when the player uses the input "R3"
    /// </summary>
    public virtual void R3Button()
    {

    }

    #endregion

    #region Keyboard 

    #region Button Click

    /// <summary>
    /// Method that will be called when the player use the input "O"
    /// </summary>
    public virtual void KeyboardUse()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the input "G"
    /// </summary>
    public virtual void KeyboardClick()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the input "I"
    /// </summary>
    public virtual void KeyboardInventory()
    {
    }

    /// <summary>
    /// Method that will be called when the player use the inpu "Tab"
    /// </summary>
    public virtual void KeyboardParachute()
    {
    }

    #endregion

    #region Button Down

    public virtual void KeyboardCancel()
    {

    }

    /// <summary>
    /// Keyboard counterpart of LeftTriggerDown in the watering-can state.
    /// </summary>
    public virtual void KeyboardSecondaryClickDown()
    { 
    
    }

    /// <summary>
    /// Method that will be called when the player use the input "left shift"
    /// </summary>
    public virtual void KeyboardSprintDown()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the Keyboard Input "Q"
    /// </summary>
    public virtual void KeyboardRotateAsButtonX()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the Keyboard Input "E"
    /// </summary>
    public virtual void KeyboardRotateAsButtonY()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the input "Z"
    /// </summary>
    public virtual void KeyboardGuitar()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the input "P"
    /// </summary>
    public virtual void KeyboardPolaroid()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the input "T"
    /// </summary>
    public virtual void KeyboardTweet()
    {

    }

    /// <summary>
    /// Method that will be called when the player use the input "S"
    /// </summary>
    public virtual void KeyboardSelfie()
    {

    }

    /// <summary>
    /// Method that will be called when the player uses the input "Escape"
    /// </summary>
    public virtual void KeyboardExitUp()
    {

    }


    /// <summary>
    /// Method that will be called when the player use the input "Space"
    /// </summary>
    public virtual void KeyboardSwim()
    {

    }

    #endregion

    #region Button Up

    /// <summary>
    /// Method that will be called when the player use the input "left shift"
    /// </summary>
    public virtual void KeyboardSprintUp()
    {
    }

    /// <summary>
    /// Keyboard counterpart of LeftTriggerUp.
    /// </summary>
    public virtual void KeyboardSecondaryClickUp()
    { }

    #endregion
    #region Mirror
    /// <summary>
    /// Hook for waving in the mirror; empty unless overridden.
    /// </summary>
    public virtual void KeyboardWaveMirror()
    { }
    #endregion
    #endregion
}
