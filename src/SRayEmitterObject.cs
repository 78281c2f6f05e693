/*
 * Drives one water ray. Each UpdateRayLogic call grows the ray toward its range, cuts it at the
 * first hit, feeds at most one receiver and stretches a child mesh to the ray length. It then
 * checks whether a ghost box overlaps the ray area. If so, it registers with the clamp manager and
 * starts or stops the ghost's special behaviour, depending on the pull manager's clamp type. The
 * ray activates, and particles are allowed, when all islands have loaded. Particle helpers place
 * the end effect at the ray tip and size the middle effect to the ray length.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SRayEmitterObject : MonoBehaviour, SIRayEmitter
{
  #region VARIABLES

  private SPullManager                  pull_manager;
  [SerializeField]
  private float               max_range_ray = 20.0f;
  [SerializeField]
  private float               ray_increase_speed = 15.0f;
  /// <summary>
  /// Length that is drawn and used for particles and the ghost check; RayLength exposes it.
  /// </summary>
  private float               magnitude_ray;
  [SerializeField]
  private LayerMask           layer_collide_ray;
  /// <summary>
  /// Search distance for this frame's raycast. It grows every frame and snaps back to the hit
  /// distance, so once an obstacle is gone the ray extends again gradually.
  /// </summary>
  private float               current_max_ray;

  private GameObject          ray_mesh;
  private Vector3             current_ray_mesh_scale;

  #region PARTICLES

  private List<GameObject>    active_particles_list = new List<GameObject>();

  private SObjectParticleGroup middle_water_part_particle_group;
  private IEnumerator                 particle_routine;
  private bool                        can_show_particles;

  private ParticleSystem.ShapeModule  group_shape_module;
  private ParticleSystem.ShapeModule  drop_shape_module;
  private ParticleSystem.MinMaxCurve  group_rate_module;
  private ParticleSystem.MinMaxCurve  drop_rate_module;
  private ParticleSystem.EmissionModule group_emission_module;
  private ParticleSystem.EmissionModule drop_emission_module;
  private float                       drop_rate_original;
  private float                       group_rate_original;
  #endregion

  /// <summary>
  /// UnityEngine.Ray normalizes its direction, so magnitude_ray is a distance in world units.
  /// </summary>
  private Ray                 ray_cast = new Ray();
  private bool                is_active;

  /// <summary>
  /// Receivers currently fed by this ray. New receivers are added only after the list is cleared,
  /// so it holds at most one.
  /// </summary>
  private List<SIRayReceiver> list_ray_receivers = new List<SIRayReceiver>();

  private RaycastHit          ray_hit = new RaycastHit();

  private LayerMask           ghost_layer_mask;

  private SClampedRayPositionsManager clamped_ray_positions_script;

  private Vector3             drop_particle_box_shape_vector;
  #endregion

  #region PROPERTIES

  public float RayLength {
    get { return magnitude_ray; }
  }

  public bool IsActive {
    get {
      return is_active;
    }
    set {
      // Deactivating releases every receiver and collapses the ray to 0.01, so reactivation grows
      // it again from near zero.
      is_active = value;
      if (!is_active) {
        LostAllRays();
        magnitude_ray = 0.01f;
        current_max_ray = magnitude_ray;
      }
    }
  }

  public Vector3 Direction {
    get {
      return ray_cast.direction;
    }
    set {
      ray_cast.direction = value;
    }
  }

  public Vector3 Origin {
    get {
      return ray_cast.origin;
    }
    set {
      ray_cast.origin = value;
    }
  }
  #endregion

  #region UNITY_METHODS

  void Awake() {
    // The first child must be the ray mesh, whose z scale UpdateLineRenderer sets.
    ray_mesh = transform.GetChild(0).gameObject;
  }

  void Start() {
    ray_mesh = transform.GetChild(0).gameObject;
    ghost_layer_mask = 1 << LayerMask.NameToLayer("GhostBox");

    // The clamp manager registers itself in its Awake, so it can be fetched here.
    clamped_ray_positions_script = Singleton.Instance.ClampedWaterPositions;
    pull_manager = Singleton.Instance.PullManager;

    // Particles are allowed immediately if islands are already loaded; otherwise the listeners
    // below allow them and activate the ray.
    if (Singleton.Instance.IslandsManager.AllIslandsAreLoaded) {
      can_show_particles = true;
    }

    Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(CanShowParticles, 10);
    Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(ActivateRay, 10);

    SBoxRayReceiver temp = transform.GetComponentInParent<SBoxRayReceiver>(); 
    // An emitter whose SBoxRayReceiver parent is not Is45 is lifted by 0.01 local units.
    if (temp != null && temp.Is45 == false)
        transform.localPosition += new Vector3(0, 0.01f, 0);
  }
  #endregion

  #region PUBLIC_METHODS

  public void UpdateRayLogic() {
    // An inactive emitter does nothing, including the ghost check.
    if (!IsActive) {
      return;
    }
    current_max_ray += Time.deltaTime * ray_increase_speed;
    current_max_ray = Mathf.Clamp(current_max_ray, 0, max_range_ray);

    // A hit cuts the ray at the hit distance and resets the search distance to match, so the next
    // frame's search starts from there.
    if (Physics.Raycast(ray_cast, out ray_hit, current_max_ray, layer_collide_ray)) {
      magnitude_ray = ray_hit.distance;
      current_max_ray = magnitude_ray;

      SetParticles();

      SIRayReceiver ray_receiver = ray_hit.collider.GetComponent<SIRayReceiver>();

      if (ray_receiver != null) {
        // Only a new receiver triggers work. The old receiver is released, the new one is stored
        // and subscribed to its box's destruction, and then it gets ReceiveRay. Repeated hits on
        // the same receiver do nothing.
        if (!list_ray_receivers.Contains(ray_receiver)) {
          LostAllRays();
          list_ray_receivers.Add(ray_receiver);

          if (ray_hit.collider.GetComponentInParent<SBaseBox>() != null) {
            ray_hit.collider.GetComponentInParent<SBaseBox>().OnBaseBoxDestroyed.AddListener(RemoveBoxFromReceiverList);
          }

          ray_receiver.ReceiveRay(this, ray_cast.direction, ray_hit.point);
        }
      } else {
        LostAllRays();
      }
    } else {
      // LostAllRays already moves the end particle, so SetParticles is called directly only when
      // nothing was held.
      if (list_ray_receivers.Count > 0) {
        LostAllRays();
      } else {
        SetParticles();
      }

      magnitude_ray = current_max_ray;
    }

    UpdateLineRenderer();

    // A ghost in the area flags the manager and registers this emitter. The ghost box and the
    // placed object each get OnWaterRayArea under RAY clamping and StopGhostSpecialBehaviour
    // otherwise.
    if (CheckIfGhostIsInsideRayArea()) {
      clamped_ray_positions_script.RayInterruptedByGhost = true;
      clamped_ray_positions_script.UpdateCurrentEmitter(this);

      if (pull_manager.GhostBoxInstantiated.GetComponent<SGhostSpecialLogicBase>() != null && pull_manager.CurrentClampType == SPullManager.CLAMPTYPE.RAY) {
        pull_manager.GhostBoxInstantiated.GetComponent<SGhostSpecialLogicBase>().OnWaterRayArea();
      } else if (pull_manager.GhostBoxInstantiated.GetComponent<SGhostSpecialLogicBase>() != null && pull_manager.CurrentClampType != SPullManager.CLAMPTYPE.RAY) {
        pull_manager.GhostBoxInstantiated.GetComponent<SGhostSpecialLogicBase>().StopGhostSpecialBehaviour();
      }

      if (Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.GetComponent<SGhostSpecialLogicBase>() != null && pull_manager.CurrentClampType == SPullManager.CLAMPTYPE.RAY) {
        Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.GetComponent<SGhostSpecialLogicBase>().OnWaterRayArea();
      } else if (Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.GetComponent<SGhostSpecialLogicBase>() != null && pull_manager.CurrentClampType != SPullManager.CLAMPTYPE.RAY) {
        Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.GetComponent<SGhostSpecialLogicBase>().StopGhostSpecialBehaviour();
      }
    } else {
      // Only the emitter that owns the manager clears it, so an emitter with no ghost in its area
      // does not cancel another emitter's clamp.
      if (clamped_ray_positions_script.CurrentEmitter == this && clamped_ray_positions_script.RayInterruptedByGhost == true) {
        clamped_ray_positions_script.RayInterruptedByGhost = false;

        if (pull_manager.GhostBoxInstantiated.GetComponent<SGhostSpecialLogicBase>() != null) {
          pull_manager.GhostBoxInstantiated.GetComponent<SGhostSpecialLogicBase>().StopGhostSpecialBehaviour();
        }

        if (Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.GetComponent<SGhostSpecialLogicBase>() != null) {
          Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.GetComponent<SGhostSpecialLogicBase>().StopGhostSpecialBehaviour();
        }

      }
    }
  }

  /// <summary>
  /// Removes box from receiver list when destroyed
  /// </summary>
  private void RemoveBoxFromReceiverList(SBaseBox _b) {
    // Runs from the box's OnBaseBoxDestroyed listener and drops that box's receiver without
    // sending it LostRay.
    if (list_ray_receivers.Contains(_b.GetComponentInChildren<SRayReceiverObject>().GetComponent<SIRayReceiver>())) {
      list_ray_receivers.Remove(_b.GetComponentInChildren<SRayReceiverObject>().GetComponent<SIRayReceiver>());
    }
  }

  /// <summary>
  /// Tests an oriented box centered at the ray midpoint: 1 wide, 40 tall and as deep as the flat
  /// ray length, rotated to the flattened forward. A 10 unit horizontal ray checks a 1 x 40 x 10
  /// box.
  /// </summary>
  private bool CheckIfGhostIsInsideRayArea() {

    Vector3 t_temp_transform_forward = transform.forward;
    t_temp_transform_forward.y = 0;

    Vector3 ray_start_flat = Origin;
    Vector3 ray_end_flat = Origin + (Direction) * (magnitude_ray);

    ray_start_flat.y = 0;
    ray_end_flat.y = 0;

    float t_extents = 40.0f;

    float t_dist = Vector3.Distance(ray_start_flat, ray_end_flat);

    Vector3 collider_box_extents = new Vector3(0.5f, t_extents / 2.0f, t_dist / 2.0f);

    Collider[] get_inside_area = Physics.OverlapBox(Origin + (Direction) * ((magnitude_ray) / 2), collider_box_extents, Quaternion.LookRotation(t_temp_transform_forward), ghost_layer_mask);

    if (get_inside_area.Length > 0) return true;

    return false;
  }

  /// <summary>
  /// Sends LostRay to each non-null receiver, moves the end particle, then empties the list.
  /// </summary>
  private void LostAllRays() {
    for (int i = 0; i < list_ray_receivers.Count; i++) {
      if (list_ray_receivers[i] != null) {
        list_ray_receivers[i].LostRay(this);
      }
    }
    SetParticles();

    list_ray_receivers.Clear();
  }

  /// <summary>
  /// Sets the mesh's local z scale to the ray length so the mesh tracks the ray.
  /// </summary>
  private void UpdateLineRenderer() {
    current_ray_mesh_scale = ray_mesh.transform.localScale;
    current_ray_mesh_scale.z = magnitude_ray;
    ray_mesh.transform.localScale = current_ray_mesh_scale;
  }

  public void SetRay(Ray _ray) {
    ray_cast.origin = _ray.origin;
    ray_cast.direction = _ray.direction;
  }

  private void CanShowParticles() {
    can_show_particles = true;
  }

  private void ActivateRay() {
    IsActive = true;
  }

  #region PARTICLES
  /// <summary>
  /// Sets position of particles
  /// </summary>
  private void SetParticles() {
    // Nothing moves until particles are allowed, or once this component is destroyed, which
    // Unity's overloaded null comparison reports.
    if (!can_show_particles) {
      return;
    }

    if (this == null) {
      return;
    }

    // Places the group's end effect at the ray tip.
    base.GetComponent<SObjectParticleGroup>().GetParticle("end").transform.position = ray_cast.origin + ray_cast.direction * (magnitude_ray);
  }

  /// <summary>
  /// Sets color of particles
  /// </summary>
  public void SetParticlesColor(GameObject _go_particles) {
    // Includes renderers on inactive children.
    Renderer[] group_renderers = _go_particles.transform.GetComponentsInChildren<Renderer>(true);

    IslandGenerator t_island_gen = this.GetComponentInParent<IslandGenerator>();
    ColorComplementary island_color = t_island_gen.IslandColor;

    for (int j = 0; j < group_renderers.Length; j++) {
      // Writes to shared materials, so every renderer using them gets the parent island's
      // complementary colors 0 and 1 as _R and _G.
      Material[] mats = (group_renderers[j]).sharedMaterials;
      for (int k = 0; k < mats.Length; k++) {
        if ((group_renderers[j]).sharedMaterials[k] != null) {
          ((group_renderers[j]).sharedMaterials[k]).SetColor("_R", island_color.GetComplementary(0));
          ((group_renderers[j]).sharedMaterials[k]).SetColor("_G", island_color.GetComplementary(1));
        }
      }
    }
  }

  /// <summary>
  /// Stops active entries from _index onward and trims the list to its first _index entries. With 5
  /// entries and _index 2, entries 2 to 4 are stopped and removed.
  /// </summary>
  public void HideParticles(int _index = 0) {
    if (active_particles_list.Count == 0) {
      return;
    }

    for (int i = _index; i < active_particles_list.Count; i++) {
      if (active_particles_list[i].activeInHierarchy) {
        active_particles_list[i].GetComponent<SObjectParticleSingle>().StopWithRoutine();
      }
    }

    active_particles_list.RemoveRange(_index, active_particles_list.Count - _index);
  }

  public void EnableStartEndParticles() {
    base.GetComponent<SObjectParticleGroup>().GetParticleAndPlay("start");
    base.GetComponent<SObjectParticleGroup>().GetParticleAndPlay("end");

    // The middle effect plays only when the ray is more than about 25.8 degrees from vertical, the
    // angle whose cosine is 0.9.
    if (Vector3.Dot(ray_cast.direction, Vector3.up) < 0.9f && Vector3.Dot(ray_cast.direction, Vector3.up) > -0.9f) {
      base.GetComponent<SObjectParticleGroup>().GetParticleAndPlay("middle");
    }

    can_show_particles = true;
  }

  public void DisableStartEndParticles() {
    // Skips when the ray mesh has not been resolved yet.
    if (ray_mesh == null) {
      return;
    }

    base.GetComponent<SObjectParticleGroup>().GetParticleAndStop("start");
    base.GetComponent<SObjectParticleGroup>().GetParticleAndStop("end");
    base.GetComponent<SObjectParticleGroup>().GetParticleAndStop("middle");

    // Syncs the mesh length with the ray before particles are blocked.
    current_ray_mesh_scale = ray_mesh.transform.localScale;
    current_ray_mesh_scale.z = magnitude_ray;
    ray_mesh.transform.localScale = current_ray_mesh_scale;

    // SetParticles does nothing until particles are allowed again.
    can_show_particles = false;
  }

  /// <summary>
  /// Restarts the coroutine so that only one repositioning is pending at a time.
  /// </summary>
  private void SetMiddleWaterParticlePositionRoutine() {
    StopMiddleParticlesRoutine();

    middle_particle_routine = MiddleParticlesRoutine();
    StartCoroutine(middle_particle_routine);
  }

  private void SetMiddleWaterParticlePosition() {
    // Centers the middle effect at the ray midpoint, 0.1 lower, aligned with the ray.
    middle_water_part_particle_group.transform.position = ray_cast.origin + Vector3.up * -0.1f + ray_cast.direction * (magnitude_ray * 0.5f);
    middle_water_part_particle_group.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(middle_water_part_particle_group.transform.rotation, ray_cast.direction, transform.forward);

    // Size and emission scale with length. The radius is half the length, the drop box x equals
    // the length, and both rates become their stored original times half the length, so a 6 unit
    // ray gets three times the rate.
    group_shape_module.radius = magnitude_ray * 0.5f;

    drop_particle_box_shape_vector = drop_shape_module.box;
    drop_particle_box_shape_vector.x = magnitude_ray;

    drop_rate_module.constantMax = drop_rate_original * (magnitude_ray * 0.5f);
    group_rate_module.constantMax = group_rate_original * (magnitude_ray * 0.5f);

    group_emission_module.rate = group_rate_module;
    drop_emission_module.rate = drop_rate_module;

    drop_shape_module.box = drop_particle_box_shape_vector;

    base.GetComponent<SObjectParticleGroup>().GetParticleAndPlay("middle");
  }

  private void StopMiddleParticlesRoutine() {
    if (middle_particle_routine != null) {
      StopCoroutine(middle_particle_routine);
      middle_particle_routine = null;
    }
  }

  private IEnumerator middle_particle_routine;
  private IEnumerator MiddleParticlesRoutine() {
    // Stops the middle effect and waits one frame before resizing and replaying it.
    base.GetComponent<SObjectParticleGroup>().GetParticleAndStop("middle");

    yield return null;

    SetMiddleWaterParticlePosition();
  }
  #endregion
  #endregion
}
