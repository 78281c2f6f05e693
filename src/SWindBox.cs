/*
 * A box that carries its own wind area (an SAreaForce child) and particle effects, keeping extra
 * state in WindBoxData. The area is switched off while the box is pulled and on again when it is
 * left, loaded, placed, hit or blown by wind. Each Update checks whether the box is upside down;
 * an upside-down box can lift itself, and its link to the object found beneath it
 * (CurrentUpsidedownhitGO) is undone when it is pulled, carried or stops lifting. After loading,
 * wind_data is rebound to the base class's box_data, so the properties read the restored values.
 */
using UnityEngine;

[System.Serializable]
public class WindBoxData : SBaseBoxData
{
  public bool         is_lifting_my_self;
  public bool         cant_lift;
}

public class SWindBox : SBaseBox {
  private SAreaForce            area_logic;
  private SObjectParticleGroup  particles_wind_group;

  /// <summary>
  /// Starts as a fresh record; LoadElement and SetDataAsOtherBox replace it with the base class's
  /// box_data, after which both refer to one object.
  /// </summary>
  WindBoxData wind_data = new WindBoxData();

  #region PROPERTIES
  public SAreaForce AreaLogic {
    get { return area_logic;}
  }

  public SObjectParticleGroup ParticleWindGroup {
    get { return particles_wind_group;}
  }

  /// <summary>
  /// Captured in Awake from the starting position.
  /// </summary>
  public Vector3 PositionOnGround {
    get;
    set;
  }

  public bool LiftingMyself {
    get { return wind_data.is_lifting_my_self;}
    set { wind_data.is_lifting_my_self = value;}
  }

  public bool CantLift {
    get { return wind_data.cant_lift;}
    // Blocking the lift on a box that is not lifting itself hides the particles and makes it
    // kinematic; every other case, clearing the flag included, shows the particles.
    set {
      wind_data.cant_lift = value;

      if(wind_data.cant_lift && !LiftingMyself)
      {
        ShowWindParticles(false);
        EnableKinematic();
      }
      else
      {
        ShowWindParticles(true);
      }
    }
  }

  public bool IsUpsideDown{
    get;
    set;
  }

  #endregion

  #region SISAVEELEMENT OVERRIDE

  public override SBaseSaveData DataToSave{
    get{return wind_data;}
  }

  #endregion

  public override string SwitchBoxTypeSound
  {
    get {return "Wind";}
  }


  #region UNITY CALLS
  public override void Awake () {
    base.Awake();
    area_logic            = GetComponentInChildren<SAreaForce>();
    PositionOnGround      = transform.position;
    particles_wind_group  = GetComponent<SObjectParticleGroup>();
  }

  #endregion



  public override void PullObject() {
    // Captured before base.PullObject changes actual_state, because the release below depends on
    // whether the box was being carried by wind.
    BOX_STATE old_state   = actual_state;
    base.PullObject();
    area_logic.IsWindAreaActive = false;
    area_logic.Locked = false;
    area_logic.ReachedTop = false;
    ShowWindParticles(false);

    if(LiftingMyself)
    {
      // Passing false twice turns gravity off and runs StopLiftingSelf's own cleanup of the object
      // beneath.
      StopLiftingSelf(false,false);
    }
    if(area_logic.CurrentRigidbody != null)
    {
      if(old_state == BOX_STATE.AFFECTED_BY_WIND)
      {
        area_logic.ReleaseHoveredObj(area_logic.CurrentRigidbody, true);
      }
      else
      {
        area_logic.ReleaseHoveredObj(area_logic.CurrentRigidbody, false);
      }
    }
    // Frees the object found beneath an upside-down box: a wind box gets CantLift cleared, and any
    // box is asked to unblock the wind box under it.
    if(area_logic.CurrentUpsidedownhitGO != null)
    {
      if(area_logic.CurrentUpsidedownhitGO.GetComponent<SWindBox>() != null)
      {
        area_logic.CurrentUpsidedownhitGO.GetComponent<SWindBox>().CantLift = false;
      }
      if(area_logic.CurrentUpsidedownhitGO.GetComponent<SBaseBox>() != null)
      {
        area_logic.CurrentUpsidedownhitGO.GetComponent<SBaseBox>().CheckAndUnblockWindboxUnderMine();
      }
      else
      {
        Debug.Log(area_logic.CurrentUpsidedownhitGO.name + " wind current upsidedownhitgo");
      }
    }
    // Written to the field, not the property, so the setter's particle and kinematic side effects
    // do not run.
    wind_data.cant_lift = false;
    area_logic.CurrentHitGoHeight = Mathf.Infinity;
    if(area_logic.CurrentUpsidedownhitGO != null)
    {
      area_logic.CurrentUpsidedownhitGO = null;
    }
  }

  public override void LeaveObject () {
    base.LeaveObject();
    area_logic.IsWindAreaActive = true;
    ShowWindParticles(true);
  }


  public override void DoLogicAfterLoad()
  {
    base.DoLogicAfterLoad();
    // After loading, the box is made non-kinematic and its wind is switched back on.
    DisableKinematic();
    area_logic.IsWindAreaActive = true;
  }

  public override void AffectedByWind(SAreaForce _areaforce, bool _set_at_max_height = false)
  {
    base.AffectedByWind(_areaforce);
    area_logic.IsWindAreaActive = true;
    ShowWindParticles(true);
  }

  public override void CheckIfFalling () {
    // An upside-down box skips the base falling check; CheckIfBoxIsFloating handles that case.
    if(!IsUpsideDown)
    {
      base.CheckIfFalling ();
    }
  }

  public override void CheckIfBoxIsFloating () {
    if (!do_check_if_floating_logic)
      return;


    // Only a box in NORMAL state that is resting (zero vertical velocity, kinematic) is tested
    // with downward rays from Center against terrain_box_layer; any running fall timer is stopped
    // before DoFall.
    if (actual_state == BOX_STATE.NORMAL) {
      if (box_vel.y == 0 && my_rigidbody.isKinematic) {
        if(IsUpsideDown)
        {
          // Upside down, the box falls when no terrain lies within 2.51 units, or within 0.52
          // units while CantLift is set; upright, the limit is 0.6.
          float ray_lenght = 2.51f;
          if(!Physics.Raycast(Center, Vector3.down, ray_lenght, (int)terrain_box_layer))
          {
            if(FallingRoutineStarted)
            {
              StopFallTimerRoutine();
            }
            DoFall();
          }

          if(!Physics.Raycast(Center, Vector3.down, 0.52f , (int)terrain_box_layer) && CantLift)
          {
            if(FallingRoutineStarted)
            {
              StopFallTimerRoutine();
            }
            DoFall();
          }
        }
        else if (!Physics.Raycast (Center, Vector3.down, 0.6f, (int)terrain_box_layer)) {
          if(FallingRoutineStarted)
          {
            StopFallTimerRoutine();
          }
          DoFall ();
        }
      } else if(Mathf.Abs(box_vel_mag) > 0 && !MyRigidbody.isKinematic && !MyRigidbody.useGravity && !IsUpsideDown) {
        DoFall();
      }
    }


  }

  /// <summary>
  /// Does nothing when the box has no SObjectParticleGroup.
  /// </summary>
  private void ShowWindParticles(bool _show)
  {
    if(particles_wind_group != null)
    {
      if(_show)
      {
        particles_wind_group.GetParticleAndPlay("normal",false);
        particles_wind_group.GetParticleAndPlay("spiral",false);
      }
      else
      {
        particles_wind_group.GetParticleAndStop("normal");
        particles_wind_group.GetParticleAndStop("spiral");
      }
    }
  }

  public override void OnCollisionEnter(Collision collision)
  {
    base.OnCollisionEnter(collision);

    // While the pull manager reports blobbing, a collision only runs the base logic.
    if(Singleton.Instance.PullManager.BoxIsBlobing)
    {
      return;
    }
    area_logic.IsWindAreaActive = true;
    // Particles restart only if the normal effect is not already playing.
    if(!particles_wind_group.GetParticle("normal").GetComponent<ParticleSystem>().isPlaying)
    {
      ShowWindParticles(true);
    }

  }

  public override void Update()
  {
    // Orientation is refreshed before the base update, so the overridden checks that read
    // IsUpsideDown use this frame's value.
    CheckIfUpsideDown();
    base.Update();
  }

  public override void SetBoxAsSticked (Vector3 _pos_to_stick, Quaternion _rot_stick) {
    base.SetBoxAsSticked (_pos_to_stick, _rot_stick);


    CheckIfUpsideDown();

    SStickyBox sticky_box_rooted;
    // An upside-down box stuck onto fixed boxes stops lifting with gravity on and skips the
    // cleanup of the object beneath, then records the rooted sticky box and becomes kinematic.
    if(IsUpsideDown && area_logic.BoxesStickedToMeAreFixed(out sticky_box_rooted))
    {
     area_logic.WindBox.StopLiftingSelf(true,true);
     RootedBox = sticky_box_rooted;
     EnableKinematic();
    }
  }

  private void CheckIfUpsideDown()
  {
    // The box counts as upside down when its up axis is within about 25.8° of straight down (cos
    // 25.8° ≈ 0.9): a fully flipped box gives -1 and one lying on its side gives 0.
    if(Vector3.Dot(transform.up,Vector3.up) < -0.9f)
    {
      IsUpsideDown = true;
    }
    else
    {
      IsUpsideDown = false;
    }
  }


  public override void ReleaseFromWind()
  {
    base.ReleaseFromWind();
  }

  /// <summary>
  /// Returns the box to plain physics: gravity as given, not kinematic, unlocked, reset, no longer
  /// lifting, and the area's upside-down coroutine stopped. Unless _check_cant_lift_logic is true,
  /// the object beneath is also freed and forgotten.
  /// </summary>
  public void StopLiftingSelf(bool _gravity = true, bool _check_cant_lift_logic = false)
  {
    my_rigidbody.useGravity = _gravity;
    area_logic.Locked       = false;
    my_rigidbody.isKinematic   = false;
    ResetBox ();
    LiftingMyself = false;
    area_logic.StopUpsidedownCoroutine();
    area_logic.CurrentHitGoHeight = Mathf.Infinity;
    if(!_check_cant_lift_logic)
    {
      if(area_logic.CurrentUpsidedownhitGO != null)
      {
        if(area_logic.CurrentUpsidedownhitGO != null)
        {
          if(area_logic.CurrentUpsidedownhitGO.GetComponent<SWindBox>() != null)
          {
            area_logic.CurrentUpsidedownhitGO.GetComponent<SWindBox>().CantLift = false;
          }
          if(area_logic.CurrentUpsidedownhitGO.GetComponent<SBaseBox>() != null)
          {
            area_logic.CurrentUpsidedownhitGO.GetComponent<SBaseBox>().CheckAndUnblockWindboxUnderMine();
          }
        }
      area_logic.CurrentUpsidedownhitGO = null;
      }
    }
  }

  public override SGhostBoxManager.GHOSTBOXTYPE GetCustomGhostType ()
  {
    return SGhostBoxManager.GHOSTBOXTYPE.WIND;
  }

  public override void OnCarriablePreEquip()
  {
    base.OnCarriablePreEquip();
    // Before being carried, the box lets go of whatever its wind is hovering and frees the object
    // beneath it.
    area_logic.ReleaseCurrentRBHoveredObj(false);
    if(area_logic.CurrentUpsidedownhitGO != null)
    {
      if(area_logic.CurrentUpsidedownhitGO.GetComponent<SWindBox>() != null)
      {
        area_logic.CurrentUpsidedownhitGO.GetComponent<SWindBox>().CantLift = false;
      }
      if(area_logic.CurrentUpsidedownhitGO.GetComponent<SBaseBox>() != null)
      {
        area_logic.CurrentUpsidedownhitGO.GetComponent<SBaseBox>().CheckAndUnblockWindboxUnderMine();
      }
      else
      {
        Debug.Log(area_logic.CurrentUpsidedownhitGO.name + " wind current upsidedownhitgo");
      }
    }
    // Going through the setter with false takes its show-particles branch.
    CantLift = false;
  }


  public override void CustomPlacement(bool _from_pull_manager)
  {
    // Orientation and wind are set before the base placement runs.
    CheckIfUpsideDown();
    area_logic.IsWindAreaActive = true;
    if(!particles_wind_group.GetParticle("normal").GetComponent<ParticleSystem>().isPlaying)
    {
      ShowWindParticles(true);
    }
    base.CustomPlacement(_from_pull_manager);
  }

  #region SAVE LOGIC

  public override void SaveElement () {
    base.SaveElement();
  }

  public override void LoadElement () {
    base.LoadElement();

    // The cast requires the loaded record to be a WindBoxData.
    wind_data = (WindBoxData)box_data;

  }

  protected override void LogicActivateStarfall (bool _value) {
    // The starfall flag is saved, and the box stays active in the scene only while the flag is
    // set.
    wind_data.is_starfall_activated = _value;
    gameObject.SetActive (_value);
  }

  #endregion


  /// <summary>
  /// Only a call with false, as SCavesLogic.PlaceBoxesAsLoaded makes, places the box; calls with
  /// the default do nothing.
  /// </summary>
  public override void PlaceAsLoaded(bool _called_from_base = true)
  {
    if(!_called_from_base)
    {
      base.PlaceAsLoaded();
    }
  }

  public override void CustomLogicAfterLoadAndBoxPlaced()
  {
    base.CustomLogicAfterLoadAndBoxPlaced();
    // A coroutine cannot start on an inactive GameObject, so an inactive box skips the deferred
    // check.
    if(this.gameObject.activeInHierarchy)
    {
      StartCoroutine(AfterLoad());
    }

  }

  public override void AddSideClampedPositions(ref System.Collections.Generic.List<SClampedPosition> _list_clamped_positions)
  {
    base.AddSideClampedPositions(ref _list_clamped_positions);

    // Upside down, the box offers five extra snap positions at the wind hover point raised by
    // 0.01: the point itself, and 1.02 units to either side along the box's right and forward
    // axes.
    if(IsUpsideDown)
    {
      _list_clamped_positions.Add(new SClampedPosition(area_logic.HoverPoint+ Vector3.up * 0.01f, Quaternion.LookRotation(ForwardBox,UpBox),10,false));
      _list_clamped_positions.Add(new SClampedPosition(area_logic.HoverPoint+ Vector3.up * 0.01f + RightBox * 1.02f, Quaternion.LookRotation(ForwardBox,UpBox),10,false));
      _list_clamped_positions.Add(new SClampedPosition(area_logic.HoverPoint+ Vector3.up * 0.01f + RightBox * 1.02f * -1, Quaternion.LookRotation(ForwardBox,UpBox),10,false));
      _list_clamped_positions.Add(new SClampedPosition(area_logic.HoverPoint+ Vector3.up * 0.01f + ForwardBox * 1.02f, Quaternion.LookRotation(ForwardBox,UpBox),10,false));
      _list_clamped_positions.Add(new SClampedPosition(area_logic.HoverPoint+ Vector3.up * 0.01f + ForwardBox * 1.02f * -1, Quaternion.LookRotation(ForwardBox,UpBox),10,false));
    }
  }

  public override void AddWallPositionsClamped(ref System.Collections.Generic.List<SClampedPosition> _list_clamped_positions, SBaseBox _box_to_place, Vector3 _wall_vector)
  {
    Vector3 adjusted_forw;
    Vector3 up_vector = Vector3.zero;
    Vector3 right = Vector3.zero;
    // A zero wall vector adds nothing. Otherwise forward and up are the box's local axes closest
    // to the wall direction and to world up, and right is their normalized cross product.
    if(_wall_vector != Vector3.zero)
    {
      adjusted_forw = TGScriptUtils.GetClosestTransformVector(transform,_wall_vector);
      up_vector = TGScriptUtils.GetClosestTransformVector(transform,Vector3.up);
      right = Vector3.Cross(adjusted_forw, up_vector);
      right.Normalize();
    }
    else
    {
      return;
    }

    // Seven candidates around Bottom in steps of offset: one to each side raised by one step and
    // by two, one to each side lowered by one step, and one straight down.
    Vector3 new_pos = Bottom - right * offset + (UpBox) * offset;
    SClampedPosition cp_up_right = new SClampedPosition(new_pos,transform.rotation);
    _list_clamped_positions.Add(cp_up_right);

    Vector3 new_pos2 = Bottom - right * offset + (UpBox)* (offset * 2);
    SClampedPosition cp_up_right2 = new SClampedPosition(new_pos2,transform.rotation);
    _list_clamped_positions.Add(cp_up_right2);

    Vector3 new_pos3 = Bottom + right * offset + UpBox * offset;
    SClampedPosition cp_up_left = new SClampedPosition(new_pos3,transform.rotation);
    _list_clamped_positions.Add(cp_up_left);

    Vector3 new_pos4 = Bottom + right * offset +  (UpBox)* (offset * 2);
    SClampedPosition cp_up_left2 = new SClampedPosition(new_pos4,transform.rotation);
    _list_clamped_positions.Add(cp_up_left2);

    Vector3 new_pos5 =  Bottom - right * offset - UpBox * offset;
    SClampedPosition cp_down_right2 = new SClampedPosition(new_pos5,transform.rotation);
    _list_clamped_positions.Add(cp_down_right2);

    Vector3 new_pos6 = Bottom + right * offset - UpBox *  offset;
    SClampedPosition cp_down_left2 = new SClampedPosition(new_pos6,transform.rotation);
    _list_clamped_positions.Add(cp_down_left2);

    Vector3 new_pos7 = Bottom + (Vector3.down) * offset;
    SClampedPosition cp_down_left3 = new SClampedPosition(new_pos7,transform.rotation);
    _list_clamped_positions.Add(cp_down_left3);

  }

  #region CAVES

  public override void SetDataAsOtherBox(SBaseBoxData _other_data)
  {
    base.SetDataAsOtherBox(_other_data);
    wind_data = (WindBoxData)box_data;
  }

  #endregion

  #region CO-RUTINES
  /// <summary>
  /// Waits one frame after placement before re-checking the boxes in the wind area and restarting
  /// the particles.
  /// </summary>
  private System.Collections.IEnumerator AfterLoad () {
    yield return null;

    AreaLogic.CheckBoxesAfterLoad();
    ShowWindParticles(true);
  }

  #endregion

  private void OnEnable()
  {
    // Particles restart on each enable during play.
    if(Application.isPlaying)
    {
      ShowWindParticles(true);
    }
  }


}
