/*
 * State in which the animal waits near a player offering fruit, then walks up to eat it. While
 * active, Update checks distance, height, ground and path conditions. These toggle the feed prompt
 * and placement ghost, turn the animal toward the player, or drop it to IDLE.
 * GoToFruitPlayerPosition moves the animal toward the player, and MovementFinished then eats,
 * retries or gives up based on the remaining distance.
 */
using UnityEngine;
using System.Collections.Generic;
public class SAiBaseGoPlayerFruit : SAiBaseState
{
    /// <summary>
    /// Unity calls Update on every enabled component, so this flag limits the work to the time this
    /// state is current.
    /// </summary>
    bool is_in_state;
    /// <summary>
    /// Backing field for CanBeFed; the setter keeps it in step with the feed prompt.
    /// </summary>
    bool can_be_fed;
    /// <summary>
    /// While true, the hungry pose is not re-raised and arrival near a stopped player ends the
    /// walk.
    /// </summary>
    bool moving_to_fruit;
    public SAiBaseGoPlayerFruit()
    {
    }
    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.GO_PLAYER_FRUIT;
        }
    }
    void Start()
    {
    }
    public bool CanBeFed
    {
        get
        {
            return can_be_fed;
        }
        set
        {
            // The UI is touched only when the value changes, so the repeated per-frame assignments
            // below do not re-send the prompt.
            if (value != can_be_fed)
            {
                Singleton.Instance.UI_Manager.SetVisibleInteract(value,TYPE_UI_INTERACT.FEED,true,true);
                can_be_fed = value;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (is_in_state)
        {
            float distance_to_player = Vector3.Distance(transform.position,Singleton.Instance.CharacterManager.PlayerFollow.transform.position);

            // All four conditions must hold for the animal to accept food. When any one fails, the
            // prompt hides, the placement ghost shows, and the animal idles only if the player
            // holds nothing.
            if (distance_to_player < animal_data.max_distance_to_feed && Singleton.Instance.CharacterController.SameHeightABS(transform.position) && Singleton.Instance.CharacterController.IsOnGround()
				&& Singleton.Instance.CharacterController.IsPlayerOnAstarPath())
            {
                CanBeFed = true;
                Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.ShowObjectPlace(false);
                if (!moving_to_fruit)
                {
                    basic_logic.AnimManager.SetHungryBool(true);
                }
            }

            else
            {
                CanBeFed = false;
                Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.ShowObjectPlace(true);
				basic_logic.AnimManager.SetHungryBool(false);
                if (Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == null)
                {
                    basic_logic.ChangeAiState(AI_STATE.IDLE);
                }
            }

            // This uses the wider follow distance. If both this and the branch above request IDLE
            // in one frame, the second call is a no-op because IDLE is already current.
            if (distance_to_player > animal_data.max_distance_follow_player || !Singleton.Instance.CharacterController.SameHeightABS(transform.position) || !Singleton.Instance.CharacterController.IsOnGround()
                || !Singleton.Instance.CharacterController.IsPlayerOnAstarPath())
            {
                basic_logic.ChangeAiState(AI_STATE.IDLE);
            }

            // Within 1.5 units, the walk ends only once the player's speed is exactly zero.
            // Further away, the animal turns toward a point one unit in the player's direction.
            if (distance_to_player < 1.5f)
            {
                if (moving_to_fruit && Singleton.Instance.CharacterController.ActualSpeed == 0f)
                {
                    basic_logic.BaseMovement.StopMoving();
                    MovementFinished();
                }
            }
            else
            {
                basic_logic.BaseMovement.RotateMe(transform.position + (Singleton.Instance.CharacterManager.PlayerFollow.transform.position - transform.position).normalized);
            }
        }
    }
    public override void EnterState()
    {
        basic_logic.AnimManager.SetHungryBool(true);
        basic_logic.BaseMovement.StopMoving();
        is_in_state = true;
        base.EnterState();
    }
    public override void ExitState()
    {
        base.ExitState();
        is_in_state = false;
        moving_to_fruit = false;
        basic_logic.AnimManager.SetHungryBool(false);
        CanBeFed = false;
    }
    public void GoToFruitPlayerPosition()
    {
        basic_logic.AnimManager.SetHungryBool(false);
        moving_to_fruit = true;
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FEED);
        Vector3 player_pos = Singleton.Instance.CharacterManager.PlayerFollow.transform.position;
        Vector3 my_pos = transform.position;
        // The heights are flattened, then 2 is added to y before normalising. With the player 3
        // units ahead, (3,2,0) becomes about (0.83,0.55,0), and that offset is snapped to the
        // nearest valid position.
        player_pos.y = my_pos.y;
        Vector3 direction_to_player = player_pos - transform.position;
        direction_to_player.y += 2;
        direction_to_player.Normalize();
        Vector3 pos_to_go = basic_logic.BaseMovement.GetNearestPosFromVector(transform.position + direction_to_player);

        // Vector3.zero is the marker for no position being found.
        if (pos_to_go != Vector3.zero)
        {
            basic_logic.BaseMovement.GoToPosition(pos_to_go, MovementFinished);
        }
        else
        {
            List<Vector3> list_pos_ok = new List<Vector3>();
            basic_logic.BaseMovement.GetValidPositionsAround(transform.position, 3f, 4, out list_pos_ok, 2f);

            if (list_pos_ok.Count > 0)
            {
                // An integer Random.Range excludes its maximum, so the index always falls inside
                // the list.
                basic_logic.BaseMovement.GoToPosition(list_pos_ok[UnityEngine.Random.Range(0, list_pos_ok.Count)], MovementFinished);
            }
            else
            {
                // The animal drops to IDLE only if this state is still current.
                if (basic_logic.CurrentState.MyState == AI_STATE.GO_PLAYER_FRUIT)
                {
                    Debug.LogError("Position flee not found");
                    basic_logic.ChangeAiState(AI_STATE.IDLE);
                }
            }
        }
    }
    public void MovementFinished()
    {
        // Movement callbacks that arrive after the animal has left this state are ignored.
        if (basic_logic.CurrentState.MyState == AI_STATE.GO_PLAYER_FRUIT)
        {
            float distance_to_player = Vector3.Distance(transform.position, Singleton.Instance.CharacterManager.PlayerFollow.transform.position);
            // The distance bands are: up to 1.5 units eats, under 5 tries again, anything further
            // idles. For example, 3 units away starts another approach.
            if (distance_to_player <= 1.5f)
            {
                basic_logic.EatFruit(true);
            }
            else if (distance_to_player < 5f)
            {
                GoToFruitPlayerPosition();
                CanBeFed = false;
            }
            else
            {
                basic_logic.ChangeAiState(AI_STATE.IDLE);
                CanBeFed = false;
            }
        }
    }
}
