/*
 * Walks the ghost through this object's child marker positions one at a time and finishes the
 * action when it reaches the last marker. StartAction rebuilds the marker list from the children,
 * drops the first child and aims at the next one. Update then steers, speeds up and floor-snaps
 * the ghost each frame until it is within half a unit of the target. Movement pauses while a climb
 * coroutine runs and, when has_to_wait_player is set, while the player is outside the ghost's
 * close range. Level detector events start low or high climbs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SWifeMovementAction : SWifeAction {
  private  bool sequence_started;

  private  bool has_to_move;

  [SerializeField]
  private  bool has_to_wait_player;

  private  bool player_is_in_close_range;

  private  bool is_climbing;

  [SerializeField]
  private  float speed_climb = 2f;

  private  Ray ray_height;

  private  LayerMask layer_floor;

  private  RaycastHit ray_height_hit = new RaycastHit();

  [SerializeField]
  private  float speed_movement = 4f;

  private  float actual_speed = 1.5f;

  private  GameObject go_test;

  private  SWifeMovePosition actual_move_target;

  private  List<SWifeMovePosition> list_all_move_positions = new List<SWifeMovePosition>();

  private  Vector3 pos_y_wife_clamped;

  private  float speed_rot = 4f;

  private  void Start() {
    // Bit mask of two named layers, so height raycasts only hit terrain and walkable surfaces.
    layer_floor = 1 << LayerMask.NameToLayer("IslandTerrain");
    layer_floor |= 1 << LayerMask.NameToLayer("Walkable");
    for(int i = 0; i < transform.childCount; i++) {
      list_all_move_positions.Add(transform.GetChild(i).GetComponent<SWifeMovePosition>());
    }
  }

  private  void Update() {
    // While is_climbing is set, the climb coroutines alone move the ghost.
    if(sequence_started && has_to_move && !is_climbing) {
      if(has_to_wait_player && !player_is_in_close_range) {
        return;
      }

      MoveLogic();

      ReachTargetLogic();
    }
  }

  private  void MoveLogic() {
    pos_y_wife_clamped = WifeGhost.transform.position;
    // The ghost's position is taken at the target's height, so the look direction and the reach
    // distance ignore height differences.
    pos_y_wife_clamped.y = actual_move_target.transform.position.y;

    // The lerp factor grows with actual_speed, so the ghost turns more sharply the faster it
    // walks.
    WifeGhost.transform.rotation = Quaternion.Lerp(WifeGhost.transform.rotation, Quaternion.LookRotation(actual_move_target.transform.position - pos_y_wife_clamped), (Time.deltaTime * speed_rot * actual_speed));

    if(actual_move_target.HasOwnSpeed) {
      // Speed moves toward the marker's own speed, or the default, by at most 0.1 per frame
      // whatever the frame time; going from 0 to 4 takes 40 frames.
      actual_speed = Mathf.MoveTowards(actual_speed, actual_move_target.SpeedAtPoint, 0.1f);
    } else {
      actual_speed = Mathf.MoveTowards(actual_speed, speed_movement, 0.1f);
    } 

    WifeGhost.transform.position += WifeGhost.transform.forward * Time.deltaTime * actual_speed;

    AdjustHeight();

    WifeGhost.GhostAnimator.SetFloat("SpeedWalk", actual_speed);
  }

  private  void ReachTargetLogic() {
    float dist_to_target = Vector3.Distance(pos_y_wife_clamped, actual_move_target.transform.position);

    // This reads the flattened position that MoveLogic set in the same frame, so it has to run
    // after MoveLogic.
    if(dist_to_target < 0.5f) {
      ReachTargetMove();
    }
  }

  public  void AdjustAllPositionsToFloor() {
    for(int i = 0; i < transform.childCount; i++) {
      transform.GetChild(i).GetComponent<SWifeMovePosition>().AdjustToFloor();
    }
  }

  private  void AdjustHeight() {
    // The ray starts one unit up and 0.2 units ahead of the ghost and looks down 10 units, so it
    // starts above small steps in front of it.
    ray_height.origin = WifeGhost.transform.position + Vector3.up + WifeGhost.transform.forward * 0.2f;
    ray_height.direction = -Vector3.up;

    if(Physics.Raycast(ray_height, out ray_height_hit, 10f, layer_floor)) {
      Vector3 pos = WifeGhost.transform.position;
      // Height eases toward the floor instead of snapping; at 60 fps roughly 12% of the gap closes
      // each frame.
      pos.y = Mathf.Lerp(WifeGhost.transform.position.y, ray_height_hit.point.y, Time.deltaTime* 7f);

      WifeGhost.transform.position = pos;
    }
  }

  public  void SequenceFinished() {
    WifeGhost.SetWalking(false);
    this.has_to_move = false;

    Vector3 player_pos = Singleton.Instance.CharacterController.transform.position;
    player_pos.y = WifeGhost.transform.position.y;

    ray_height.origin = WifeGhost.transform.position + Vector3.up + WifeGhost.transform.forward * 0.2f;
    ray_height.direction = -Vector3.up;
    // At the end the ghost snaps exactly onto the floor hit, so it stands on the ground once it
    // stops.
    if(Physics.Raycast(ray_height, out ray_height_hit, 10f, layer_floor)) {
      Vector3 pos = WifeGhost.transform.position;
      pos.y = ray_height_hit.point.y;

      WifeGhost.transform.position = pos;
    }

    // This clears every listener on the ghost's level detector, including LevelDetected, so the
    // ghost no longer starts climbs.
    WifeGhost.LevelDetector.OnLevelDetected.RemoveAllListeners();
    FinishAction();
  }

  public virtual void OnTriggerExit(Collider _object) {

  }

  private  void PlayerEnterGhostTrigger() {
  }

  private  void PlayerExitGhostTrigger() {
  }

  public override  void PlayerEnterCloseRange() {
    // Close-range events only change walking while this action waits for the player and has
    // started.
    if(has_to_wait_player && sequence_started) {
      player_is_in_close_range = true;
      WifeGhost.SetWalking(true);
    }

    base.PlayerEnterCloseRange();
  }

  public override  void PlayerExitCloseRange() {
    if(has_to_wait_player && sequence_started) {
      player_is_in_close_range = false;
      WifeGhost.SetWalking(false);
    }

    base.PlayerExitCloseRange();
  }

  public override  void Restart() {
    sequence_started = false;
  }

  public override  void StartAction() {
    list_all_move_positions.Clear();
    for(int i = 0; i < transform.childCount; i++) {
      list_all_move_positions.Add(transform.GetChild(i).GetComponent<SWifeMovePosition>());
    }

    // A repeat StartAction after the sequence has started only rebuilds the list and calls the
    // base.
    if(!sequence_started) {
      // The first child is dropped and the walk starts toward the second child, so at least two
      // child markers are needed.
      list_all_move_positions.RemoveAt(0);

      SetNextTarget();
      // Speed starts at zero and ramps up in MoveLogic; the rotation snaps to face the target at
      // once.
      actual_speed = 0;

      pos_y_wife_clamped = WifeGhost.transform.position;
      pos_y_wife_clamped.y = actual_move_target.transform.position.y;

      WifeGhost.transform.rotation = Quaternion.LookRotation(actual_move_target.transform.position - pos_y_wife_clamped);

      sequence_started = true;
      has_to_move = true;

      WifeGhost.SetWalking(true);
      WifeGhost.SetWalkSpeed(actual_speed);

      // When waiting for the player, walking stays off until PlayerEnterCloseRange reports that
      // the player is near.
      if(has_to_wait_player) {
        player_is_in_close_range = false;

        WifeGhost.SetWalking(false);
      }

      WifeGhost.LevelDetector.OnLevelDetected.AddListener(LevelDetected);

      // The ghost's triggers are refreshed one frame later.
      StartCoroutine(WaitOneFrameToRefresh());
    }

    base.StartAction();
  }

  public override  void FinishAction() {
    base.FinishAction();
  }

  private  void SetNextTarget() {
    actual_move_target = list_all_move_positions[0];
  }

  private  void ReachTargetMove() {
    // Markers are removed from the front; reaching the last remaining one ends the sequence.
    if(list_all_move_positions.Count > 1) {
      list_all_move_positions.RemoveAt(0);
      SetNextTarget();
    } else {
      SequenceFinished();
    }
  }

  private  IEnumerator WaitOneFrameToRefresh() {
    yield return null;
    WifeGhost.RefreshTriggers();
  }

  private  void LevelDetected() {
    // Detections that arrive during a climb are ignored.
    if(is_climbing) {
      return;
    }

    if(WifeGhost.LevelDetector.PLevelDetectedType == SLevelDetector.LevelDetectedType.LOW) {
      is_climbing = true;
      Vector3 pos_to_climb = WifeGhost.LevelDetector.FinalAnimPos2;

      StartCoroutine(ClimbToLowLevel(pos_to_climb));
    } else if(WifeGhost.LevelDetector.PLevelDetectedType == SLevelDetector.LevelDetectedType.HIGH) {
      is_climbing = true;
      StartCoroutine(ClimbToHighLevel());
    }
  }

  private  IEnumerator ClimbToLowLevel(Vector3 _pos_to_climb) {
    Vector3 initial_pos = WifeGhost.transform.position;
    Vector3 new_pos = initial_pos;

    float actual_time = 0f;

    while(true) {
      // actual_time grows by deltaTime * speed_climb * 3 each frame; with speed_climb 2 that is 6
      // per second, so the lerp completes in about a sixth of a second.
      new_pos = Vector3.Lerp(initial_pos, _pos_to_climb, actual_time);
      actual_time += Time.deltaTime * speed_climb * 3f;

      WifeGhost.transform.position = new_pos;

      yield return null;

      // This is checked after the yield, so the last frame sets the exact target before
      // is_climbing is cleared.
      if(actual_time >= 1f) {
        WifeGhost.transform.position = _pos_to_climb;
        FinishedLowClimb();
        break;
      }
    }
  }

  private  IEnumerator ClimbToHighLevel() {
    WifeGhost.SetWalking(false);
    WifeGhost.SetClimbHigh(true);
    // Root motion lets the climb animation move the ghost during the fixed 2.5 second wait, after
    // which FinishedHighClimb hands control back to walking.
    WifeGhost.GhostAnimator.applyRootMotion = true;

    yield return new WaitForSeconds(2.5f);

    FinishedHighClimb();
  }

  private  void FinishedHighClimb() {
    is_climbing = false;
    WifeGhost.SetWalking(true);
    WifeGhost.SetClimbHigh(false);
    WifeGhost.GhostAnimator.applyRootMotion = false;
  }

  private  void FinishedLowClimb() {
    is_climbing = false;
  }

  public  void AddPosition() {
    // The new marker is placed on the current last child, so at least one child must already
    // exist.
    Vector3 last_pos = transform.GetChild(transform.childCount - 1).transform.position;
    GameObject new_go = new GameObject("PosToMove", typeof(SWifeMovePosition));

    new_go.transform.SetParent(this.transform);
    new_go.GetComponent<SWifeMovePosition>().CanShowGizmos = this.CanShowGizmos;
    new_go.transform.position = last_pos;
  }

#region GIZMOS
  public override  void OnDrawGizmos() {
    if(!CanShowGizmos) {
      return;
    }

    for(int i = 0; i < transform.childCount; i++) {
      if(i < transform.childCount - 1) {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.GetChild(i).transform.position, transform.GetChild(i + 1).transform.position);
      }

      // Drawing gizmos also writes each marker's index and the total child count into it.
      transform.GetChild(i).GetComponent<SWifeMovePosition>().index_child = i;
      transform.GetChild(i).GetComponent<SWifeMovePosition>().max_count = transform.childCount;
    }

    base.OnDrawGizmos();
  }
#endregion
}
