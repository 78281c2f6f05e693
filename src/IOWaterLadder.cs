/*
 * Lifts a swimming player onto this ladder automatically. On Start it registers with the ladder
 * manager and spawns the manager's blocker as a child. Each frame while the player swims, it
 * checks that the player is inside its trigger, is pushing the stick toward it within 30 degrees
 * and is within 1 unit horizontally, then switches the player to ladder climbing. Direct
 * interaction and its prompt are suppressed, so climbing starts only from Update.
 */
using UnityEngine;

public class IOWaterLadder : IOBasicObject
{
    float height_offset = 3;
    float local_negative_y_offset = 0.6f;
    float autoclimb_radious = 1f;

    public SCheckpoint CheckPoint { get; set; }

    public override void Start()
    {
        base.Start();
        Singleton.Instance.WaterLadderManager.AddLadder(this);
        CreateBlocker();
    }

    public override void Update()
    {
        if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.SWIM)
            return;

        if (IsInsideTrigger && CheckStickDirection() && CheckRadious())
        {
            Autoclimb();
        }
    }

    /// <summary>
    /// Flattens both positions to y = 0 so only horizontal distance counts; e.g. a player at (0.6,
    /// y, 0.8) relative to the ladder is 1.0 away and still passes.
    /// </summary>
    bool CheckRadious()
    {
        Vector3 p1 = new Vector3(Singleton.Instance.CharacterController.transform.position.x, 0,
           Singleton.Instance.CharacterController.transform.position.z);

        Vector3 p2 = new Vector3(transform.position.x, 0, transform.position.z);

        float radious = (p2 - p1).magnitude;

        if (radious <= autoclimb_radious)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Always reports true, so a carried object never blocks the ladder; assignments still go to
    /// the base.
    /// </summary>
    protected override bool CanInteractWithCarry
    {
        get
        {
            return true;
        }
        set
        {
            base.CanInteractWithCarry = value;
        }
    }

    protected override bool CanUseInWater
    {
        get
        {
            return true;
        }
    }

    void CreateBlocker()
    {
        GameObject go = Instantiate(Singleton.Instance.WaterLadderManager.BlockerLadder);
        go.transform.SetParent(transform);
        // The blocker prefab's own rotation and position become its offset relative to this
        // ladder.
        go.transform.localRotation = Singleton.Instance.WaterLadderManager.BlockerLadder.transform.rotation; 
        go.transform.localPosition = Singleton.Instance.WaterLadderManager.BlockerLadder.transform.position;
    }

    public override void EnterRangeWithPlayer()
    {
        base.EnterRangeWithPlayer();
    }

    bool CheckStickDirection()
    {
        Vector3 stick_direction = Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager);

        float distY = transform.position.y - Singleton.Instance.CharacterController.transform.position.y;

        // Moves the ladder point to the player's height, so the direction compared with the stick
        // is horizontal.
        Vector3 ladderUpPoint = transform.position - new Vector3(0, distY, 0);
        Vector3 player_to_ladder_direction = ladderUpPoint - Singleton.Instance.CharacterController.transform.position;

        if (Vector3.Angle(stick_direction, player_to_ladder_direction) <= 30f)
            return true;
        else
            return false;
    }

    public override void OutRange()
    {
        base.OutRange();

        // Shows the swim tutorial without a fade when the player leaves range while swimming and
        // the tutorial's once flag is still false.
        if (!Singleton.Instance.SwimTutorial.once_tutorial && Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SWIM)
        {
            Singleton.Instance.SwimTutorial.ShowTutorialWithoutFade();
        }

        if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SWIM)
        {
            // Once the swimmer is out of this ladder's range, the manager starts looking for the
            // nearest ladder.
            Singleton.Instance.WaterLadderManager.StartCheckingNearestLadder();
        }
    }

    /// <summary>
    /// Empty overrides keep the base interaction and prompt from running.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
    }

    public override void ShowUI()
    {
    }

    private void Autoclimb()
    {
        if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.SWIM)
            return;

        //ADDING If on down, it does nothing
        if (Singleton.Instance.CharacterController.MyRigibody.velocity.y < -2)
            return;
        Singleton.Instance.WaterLadderManager.LaunchLadderEvent(this);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.CLIMB_LADDER);
        
        HideUI();
        // Cancels any button fill or wait on the character's child named SwimBoost.
        TGScriptUtils.GetFirstTransformInChildsByName(Singleton.Instance.CharacterController.transform, "SwimBoost").GetComponent<SSwimBoost>().StopButtonFillOrWait();
    }
}
