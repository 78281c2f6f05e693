/*
 * Samples the ground along a water emitter's flattened ray to build candidate clamp positions,
 * then picks the candidate nearest a given point while a ghost box sits inside that ray. An
 * emitter sets RayInterruptedByGhost and registers through UpdateCurrentEmitter. Registering
 * rebuilds the candidate list only when the emitter differs from the stored one.
 * GetClampedPosition then returns the nearest candidate with a rotation that faces the emitter's
 * flattened forward. Clearing the flag drops both the emitter and the chosen position. The class
 * also keeps two pools of inactive particle objects; they are built in Start and grow on demand.
 */
using UnityEngine;
using System;
using System.Security;
using System.Collections.Generic;

public class SClampedRayPositionsManager : MonoBehaviour {

  /// <summary>
  /// Emitter whose candidates fill clamped_positions; it is null after the ghost flag is cleared.
  /// </summary>
  private SRayEmitterObject  current_water_emitter;
  private SClampedPosition   closest_clamped_pos;
  private bool               ray_interrupted_by_ghost;
  /// <summary>
  /// Spacing in world units between samples along the ray. With 1.0, a ray of length 7.8 gives
  /// samples at offsets 0 to 6 in FindClampPositions.
  /// </summary>
  private float              clamp_offset = 1.0f;

  [SerializeField]
  private bool               debug = false;

  /// <summary>
  /// Candidate list rebuilt by FindClampPositions, extended by the recursive wall scans and
  /// searched by GetClosestClampedPosition.
  /// </summary>
  private List<SClampWaterRayPositionObject> clamped_positions = new List<SClampWaterRayPositionObject>();
  /// <summary>
  /// Scratch hit shared by every raycast here, recursive ones included, so it is valid only right
  /// after the cast that filled it.
  /// </summary>
  private RaycastHit         temp_raycast = new RaycastHit();

  public GameObject          water_particle;
  public GameObject          grass_particle;

  private GameObject parent_gameobject;
  private List<GameObject> grass_particle_pool = new List<GameObject>();
  private List<GameObject> water_particle_pool = new List<GameObject>();

  public int                 pool_count = 20;

  public SRayEmitterObject CurrentEmitter {
    get { return current_water_emitter; }
  }

  public bool RayInterruptedByGhost {
    get {
      return ray_interrupted_by_ghost;
    }
    set {
      ray_interrupted_by_ghost = value;
      // Clearing the emitter makes the next UpdateCurrentEmitter call see a change even for the
      // same emitter, which forces the candidate list to be rebuilt.
      if (!ray_interrupted_by_ghost) {
        current_water_emitter = null;
        closest_clamped_pos = null;
      }
    }
  }

  /// <summary>
  /// Registers in Awake so that emitters can fetch this manager from the singleton in their Start.
  /// </summary>
  void Awake() {
    Singleton.Instance.ClampedWaterPositions = this;
  }

  void Start() {
    InitializeParticles();
  }

  /// <summary>
  /// Returns null unless a ghost is flagged. Otherwise it refreshes and returns the nearest
  /// candidate, which stays null while no emitter is registered.
  /// </summary>
  public SClampedPosition GetClampedPosition(Vector3 _pos) {
    if (RayInterruptedByGhost) {
      UpdatePosition(_pos);
      return closest_clamped_pos;
    }

    return null;
  }

  public void UpdateCurrentEmitter(SRayEmitterObject _t) {
    if (_t != current_water_emitter) {
      current_water_emitter = _t;
      FindClampPositions(current_water_emitter);
    }
  }

  public void UpdatePosition(Vector3 _pos) {

    // With no emitter there is no list to search, so the previous result is kept.
    if (current_water_emitter == null) {
      return;
    }

    if (ray_interrupted_by_ghost) {
      closest_clamped_pos = GetClosestClampedPosition(_pos);
    }
  }

  public void FindClampPositions(SRayEmitterObject _emitter) {
    float ray_length = _emitter.RayLength;
    Vector3 ray_direction = _emitter.Direction;

    Vector3 start_point;

    // Emitters not under an SBaseBox start at the parent collider's center, pushed forward by the
    // collider's full z size. Emitters under a box start at the box collider's center plus one
    // unit forward.
    if (_emitter.GetComponentInParent<SBaseBox>() == null) {
      start_point = _emitter.GetComponentInParent<BoxCollider>().bounds.center + _emitter.transform.forward * (_emitter.GetComponentInParent<BoxCollider>().bounds.extents.z * 2);
    } else {
      start_point = _emitter.GetComponentInParent<SBaseBox>().GetComponent<BoxCollider>().bounds.center + _emitter.transform.forward * 1;
    }

    // Flattening keeps the sampling horizontal. A purely vertical direction normalizes to zero,
    // which gives zero samples and an empty list.
    ray_direction.y = 0;
    ray_direction.Normalize();

    Vector3 total_distance = ray_direction * ray_length;

    clamped_positions.Clear();

    // Truncates, so a length of 7.8 yields 7 samples; FindCustomClampPositions rounds up instead.
    int number_points = (int)total_distance.magnitude;

    for (int i = 0; i < number_points; ++i) {
      Vector3 temp_start_point = start_point + ray_direction * (clamp_offset * i);
      // Casts down onto the terrain from 20 units above the sample, reaching 30 units below it,
      // and snaps the sample's height to the hit.
      if (Physics.Raycast(temp_start_point + Vector3.up * 20, Vector3.down, out temp_raycast, 50, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
        temp_start_point.y = temp_raycast.point.y;
        // Mathf.Sign returns 1 for zero, so j = 0 probes along the ray direction and j = 1 probes
        // against it.
        for (int j = 0; j < 2; j++) {
          // A terrain wall within one unit gives a priority 5 point half a unit back from the
          // wall, at ground height. The wall is then walked upward and downward from that point.
          if (Physics.Raycast(temp_start_point + Vector3.up * 0.25f, ray_direction * Mathf.Sign(-1.0f * j), out temp_raycast, 1, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
            Vector3 pos = temp_raycast.point + (-ray_direction * Mathf.Sign(-1.0f * j) * 0.5f);
            pos.y = temp_start_point.y;

            SClampWaterRayPositionObject t_temp = new SClampWaterRayPositionObject(pos, 5);
            clamped_positions.Add(t_temp);

            FindPointsOnWallUp(pos, ray_direction * Mathf.Sign(-1.0f * j));
            FindPointsOnWallDown(pos, ray_direction * Mathf.Sign(-1.0f * j));
          } else if (!Physics.Raycast(temp_start_point + Vector3.up * 0.25f + ray_direction * Mathf.Sign(-1.0f * j), Vector3.down, out temp_raycast, (0.3f), 1 << LayerMask.NameToLayer("IslandTerrain"))) {
            if (Physics.Raycast(temp_start_point + Vector3.up * 0.25f + ray_direction * Mathf.Sign(-1.0f * j) + Vector3.down * (0.3f), -ray_direction * Mathf.Sign(-1.0f * j), out temp_raycast, 1.0f, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
              Vector3 pos = temp_raycast.point + (-ray_direction * Mathf.Sign(-1.0f * j) * 0.5f);
              pos.y = temp_start_point.y;

              SClampWaterRayPositionObject t_temp = new SClampWaterRayPositionObject(pos, 5);
              clamped_positions.Add(t_temp);
            }
          }
        }
      } else {
        // A sample with no terrain beneath it is replaced by a fixed vector, but it is still added
        // below.
        temp_start_point = Vector3.one * -99.0f;
      }

      // Every sample adds one priority 10 ground point, after any wall or ledge points found for
      // it.
      SClampWaterRayPositionObject temp = new SClampWaterRayPositionObject(temp_start_point, 10);
      clamped_positions.Add(temp);
    }

  }

  /// <summary>
  /// Walks up a wall in half-unit steps. Each hit adds a point half a unit back from the wall and
  /// recurses from there, stopping at the first height with nothing within one unit.
  /// </summary>
  public void FindPointsOnWallUp(Vector3 _pos, Vector3 _dir) {
    if (Physics.Raycast(_pos + Vector3.up * 0.5f, _dir, out temp_raycast, 1, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
      Debug.DrawRay(_pos + Vector3.up * 0.5f, _dir, Color.black, 2);

      Vector3 pos = temp_raycast.point + (-_dir * 0.5f);

      SClampWaterRayPositionObject temp = new SClampWaterRayPositionObject(pos, 10);
      clamped_positions.Add(temp);

      FindPointsOnWallUp(pos, _dir);
    }
  }

  /// <summary>
  /// The same walk, downward; like the upward walk, it overwrites temp_raycast.
  /// </summary>
  public void FindPointsOnWallDown(Vector3 _pos, Vector3 _dir) {
    if (Physics.Raycast(_pos + -Vector3.up * 0.5f, _dir, out temp_raycast, 1, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
      Debug.DrawRay(_pos + -Vector3.up * 0.5f, _dir, Color.red, 2);

      Vector3 pos = temp_raycast.point + (-_dir * 0.5f);

      SClampWaterRayPositionObject temp = new SClampWaterRayPositionObject(pos, 10);
      clamped_positions.Add(temp);

      FindPointsOnWallDown(pos, _dir);
    }
  }

  /// <summary>
  /// Builds a separate array and leaves clamped_positions alone. It holds one point per unit of ray
  /// length rounded up, each lifted half a unit above the terrain, or a fixed vector where no
  /// terrain is found.
  /// </summary>
  public Vector3[] FindCustomClampPositions(SRayEmitterObject _emitter) {
    float ray_length = _emitter.RayLength;
    Vector3 ray_direction = _emitter.Direction;

    Vector3 start_point;

    if (_emitter.GetComponentInParent<SBaseBox>() == null) {
      start_point = _emitter.GetComponentInParent<BoxCollider>().bounds.center + _emitter.transform.forward * (_emitter.GetComponentInParent<BoxCollider>().bounds.extents.z * 2);
    } else {
      start_point = _emitter.GetComponentInParent<SBaseBox>().GetComponent<BoxCollider>().bounds.center + _emitter.transform.forward * 1;
    }

    ray_direction.y = 0;
    ray_direction.Normalize();

    Vector3 total_distance = ray_direction * ray_length;
    int number_points = Mathf.CeilToInt(total_distance.magnitude);
    Vector3[] better_positions = new Vector3[number_points];

    for (int i = 0; i < better_positions.Length; i++) {
      better_positions[i] = start_point + ray_direction * (clamp_offset * i);

      if (Physics.Raycast(better_positions[i] + Vector3.up * 20, Vector3.down, out temp_raycast, 50, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
        better_positions[i].y = temp_raycast.point.y + Vector3.up.y * 0.5f;
      } else {
        better_positions[i] = Vector3.one * -99;
      }

      // When the serialized debug flag is set, a sphere is drawn a quarter unit below each point.
      if (debug) {
        TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere, better_positions[i] + Vector3.down * 0.25f, 0.2f, true);
      }
    }

    return better_positions;
  }

  public Vector3[] GetClampPositions(SRayEmitterObject _emitter) {
    return FindCustomClampPositions(_emitter);
  }

  /// <summary>
  /// Scans every candidate, keeping the best index and the index it displaced.
  /// </summary>
  private SClampedPosition GetClosestClampedPosition(Vector3 _p) {
    int t_closest = -1;
    int t_second_closest = -1;
    float dist = 99999.0f;
    float dist_2 = 99999.0f;

    for (int i = 0; i < clamped_positions.Count; i++) {
      float temp_d = Vector3.Distance(_p, clamped_positions[i].pos);
      // On each new best, the old best moves into t_second_closest. With a single candidate it
      // stays -1 and dist_2 stays 99999, so the tie rule below cannot trigger.
      if (temp_d < dist) {
        t_second_closest = t_closest;
        dist_2 = dist;
        t_closest = i;
        dist = temp_d;
      }
    }

    Vector3 t_emitter_dir = current_water_emitter.transform.forward; // emitter
    t_emitter_dir.y = 0;

    if (t_closest == -1) {
      return null;
    }

    // When the two distances differ by less than 0.2, the earlier best wins. For example, with
    // 1.10 and 1.25, the candidate at 1.25 is returned.
    if (Mathf.Abs(dist - dist_2) < 0.2f) {
      t_closest = t_second_closest;
    }

    Vector3 t_pos = clamped_positions[t_closest].pos;
    // The rotation follows the emitter's flattened forward, and the candidate's priority is passed
    // through unchanged.
    Quaternion t_rot = TGScriptUtils.GetAlignedRotationWithVector(Quaternion.identity, t_emitter_dir);

    return new SClampedPosition(t_pos, t_rot, clamped_positions[t_closest].priority);
  }

  public GameObject ParentGameobject {
    get { return parent_gameobject; }
  }

  /// <summary>
  /// Creates pool_count inactive copies of each prefab under one parent object; the pools and that
  /// parent exist only after Start.
  /// </summary>
  private void InitializeParticles() {
    parent_gameobject = new GameObject();
    parent_gameobject.name = "WaterRayParticlePool";

    for (int i = 0; i < pool_count; i++) {
      GameObject new_grass = Instantiate(grass_particle);
      new_grass.SetActive(false);
      grass_particle_pool.Add(new_grass);
      new_grass.transform.parent = parent_gameobject.transform;

      GameObject new_water = Instantiate(water_particle);
      new_water.SetActive(false);
      water_particle_pool.Add(new_water);
      new_water.transform.parent = parent_gameobject.transform;
    }
  }

  /// <summary>
  /// Returns the first inactive object without activating it, so a caller must activate it or the
  /// same object comes back next time. When all are active, a new inactive copy is added and
  /// returned.
  /// </summary>
  public GameObject GetGroundParticleFromPool() {
    for (int i = 0; i < grass_particle_pool.Count; i++) {
      if (!grass_particle_pool[i].activeInHierarchy) {
        return grass_particle_pool[i];
      }
    }

    GameObject temp = Instantiate(grass_particle);
    temp.SetActive(false);
    grass_particle_pool.Add(temp);
    temp.transform.parent = parent_gameobject.transform;

    return temp;
  }

  /// <summary>
  /// Water counterpart of GetGroundParticleFromPool, with the same reuse and growth rules.
  /// </summary>
  public GameObject GetWaterParticleFromPool() {
    for (int i = 0; i < water_particle_pool.Count; i++) {
      if (!water_particle_pool[i].activeInHierarchy) {
        return water_particle_pool[i];
      }
    }

    GameObject temp = Instantiate(water_particle);
    temp.SetActive(false);
    water_particle_pool.Add(temp);
    temp.transform.parent = parent_gameobject.transform;
    return temp;
  }

}
