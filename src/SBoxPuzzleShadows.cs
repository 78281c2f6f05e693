/*
 * Projects the corners of a puzzle box along a light's forward direction onto surfaces on the
 * ShadowPuzzlePlatform layer, and shows particles at those shadow points. Initialize must run once
 * to bind the light, the puzzle owner and the pooled particles. Whichever of Initialize or Start
 * runs first builds the corner list. The two AddPositions methods share the field dir and refresh
 * it from the light. Each filters corners through a visibility test and appends the plane hits to
 * the caller's list and to its own cache. ShowAsResolved later reads the cache filled by
 * AddPositionsOnPlaneShadows to place the correct-placement particles.
 */
using UnityEngine;
using System.Collections.Generic;

public class SBoxPuzzleShadows : MonoBehaviour
{	
	[SerializeField]
	private Transform light_trans;

	[SerializeField]
	private bool is_pivot_center;
	public bool IsPivotCenter
	{
		get{return is_pivot_center;}
		set{is_pivot_center=value;}
	}

	/// <summary>
	/// Guards Initialize so that repeated calls keep the first light, owner and particles instead
	/// of drawing more from the pools.
	/// </summary>
	private bool has_been_initialized=false;

	


	private bool is_placed;
	public bool IsPlaced
	{
		get{return is_placed;}set{is_placed=value;}
	}

	private bool is_well_placed;
	public bool IsWellPlaced
	{
		get{return is_well_placed;}
		set{is_well_placed=value;}
	}

	private GameObject particle_box_well_placed;

	private SPuzzleShadows puzzle_shadows;

	/// <summary>
	/// Local-space box corners, filled once by CreateVertsPositions and read every time a shadow is
	/// projected.
	/// </summary>
	private List<Vector3> list_local_pos_verts=new List<Vector3>();

	private List<GameObject> list_particles_correct=new List<GameObject>();
	
	/// <summary>
	/// Only a box with this set to false before Initialize runs receives the eight per-corner
	/// particles; a solution box gets just the whole-box particle.
	/// </summary>
	private bool is_solution_box=true;
	public bool IsSolutionBox{get{return is_solution_box;}set{is_solution_box=value;}}


	/// <summary>
	/// Shared projection direction read by both validity tests, so it must be refreshed from the
	/// light before they run, as each caller here does.
	/// </summary>
	private Vector3 dir=new Vector3(30,30,0);

	/// <summary>
	/// Plane hits of the visible corners from the last AddPositionsOnPlaneShadows call;
	/// ShowAsResolved places particles on them.
	/// </summary>
	private List<Vector3> list_positions_on_plane=new List<Vector3>();
	private List<Vector3> list_positions_on_plane_ignoring_boxes=new List<Vector3>();

	public void Initialize(Transform _light_transform,SPuzzleShadows _puzzle_shadows,LineRenderer _prefab_line_renderer)
	{
		if(has_been_initialized)
			return;

		has_been_initialized=true;

		// A light assigned in the inspector takes precedence over the one passed in.
		if(light_trans==null)
		{
			light_trans=_light_transform;
		}



		CreateVertsPositions();
		puzzle_shadows=_puzzle_shadows;

		if(!IsSolutionBox)
		{

		for (int i= 0; i < 8; i++) {
			list_particles_correct.Add (puzzle_shadows.PoolParticlesCorrect.InstantiateObject(Vector3.zero, Quaternion.identity).gameObject);
			list_particles_correct[i].SetActive (false);
		}

		}
		//create significative particles
		particle_box_well_placed=(puzzle_shadows.PoolParticlesBoxCorrect.InstantiateObject(Vector3.zero,Quaternion.identity)).gameObject;

	}

    private void Start()
    {
        CreateVertsPositions();
    }

    /// <summary>
    /// Returns early once corners exist because both Start and Initialize call it; without the
    /// check, a second call would append eight duplicates.
    /// </summary>
    void CreateVertsPositions()
	{
        if(list_local_pos_verts.Count != 0)
        {
            return;
        }

		float size_x=0.45f;

		list_local_pos_verts.Add(new Vector3(-size_x,size_x,-size_x));
		list_local_pos_verts.Add(new Vector3(-size_x,size_x,size_x));
		list_local_pos_verts.Add(new Vector3(size_x,size_x,-size_x));
		list_local_pos_verts.Add(new Vector3(size_x,size_x,size_x));
		
		
		
		list_local_pos_verts.Add(new Vector3(-size_x,-size_x,-size_x));
		list_local_pos_verts.Add(new Vector3(-size_x,-size_x,size_x));
		list_local_pos_verts.Add(new Vector3(size_x,-size_x,-size_x));
		list_local_pos_verts.Add(new Vector3(size_x,-size_x,size_x));


		// With a bottom pivot the corners are raised by half a unit, so (0.45, 0.45, 0.45) becomes
		// (0.45, 0.95, 0.45). The flag is read only here, so changing IsPivotCenter after the list
		// is built has no effect.
		if(!is_pivot_center)
		{
			for(int i=0;i<list_local_pos_verts.Count;i++)
			{
				list_local_pos_verts[i]+=Vector3.up*0.5f;
			}
		}
    }
	
	// Update is called once per frame
	void Update()
	{
		// Keeps dir in step with the light each frame.
		dir=light_trans.forward;

		for(int i=0;i<list_local_pos_verts.Count;i++)
		{
			Vector3 vert_in_world=transform.TransformPoint(list_local_pos_verts[i]);

			if(VertIsValid(vert_in_world))
			{			
				Ray ray;
				ray=new Ray();
				ray.origin=vert_in_world;
				ray.direction=dir;
				
				
				RaycastHit raycast;
				Physics.Raycast(ray,out raycast,100);
			}

		}
	}

	/// <summary>
	/// Appends to the caller's list rather than replacing it, so one list can gather points from
	/// several boxes; only this box's own cache is cleared.
	/// </summary>
	public void AddPositionsOnPlaneShadows(ref List<Vector3> _list_positions)
	{
		list_positions_on_plane.Clear();


		dir=light_trans.forward;

		for(int i=0;i<list_local_pos_verts.Count;i++)
		{
			Vector3 vert_in_world=transform.TransformPoint(list_local_pos_verts[i]);
			
			if(VertIsValid(vert_in_world))
			{		
				Ray ray;
				ray=new Ray();
				ray.origin=vert_in_world;
				ray.direction=dir;
				Debug.DrawRay(list_local_pos_verts[i],dir*50,Color.yellow,10);
				RaycastHit raycast;
                // Rays reach 100 units and collide only with the platform layer, so a corner whose
                // projection misses the platform adds nothing.
                if(Physics.Raycast(ray,out raycast,100,1<<LayerMask.NameToLayer("ShadowPuzzlePlatform")))
				{
					Debug.DrawRay(vert_in_world,dir*(raycast.distance),Color.red,10);
					
                    _list_positions.Add(raycast.point);
					list_positions_on_plane.Add(raycast.point);
				}
			}
			
		}
	}

    /// <summary>
    /// Same projection, but the visibility test ignores other boxes on this layer, giving the
    /// shadow this box would cast alone; its cache is separate and ShowAsResolved does not read it.
    /// </summary>
    public void AddPositionsOnPlaneShadowsIgnoringBoxes(ref List<Vector3> _list_positions)
	{
		list_positions_on_plane_ignoring_boxes.Clear();

		dir=light_trans.forward;
		
		for(int i=0;i<list_local_pos_verts.Count;i++)
		{
			Vector3 vert_in_world=transform.TransformPoint(list_local_pos_verts[i]);
			
			if(VertIsValidIgnoreBoxes(vert_in_world))
			{		
				Ray ray;
				ray=new Ray();
				ray.origin=vert_in_world;
				ray.direction=dir;
				RaycastHit raycast;
                if(Physics.Raycast(ray,out raycast,100,1<<LayerMask.NameToLayer("ShadowPuzzlePlatform")))
				{
                    _list_positions.Add(raycast.point);
					list_positions_on_plane_ignoring_boxes.Add(raycast.point);
				}
			}
			
		}
	}

	/// <summary>
	/// Accepts a corner only if it is the first thing on this object's layer seen from at least one
	/// side along dir. Each probe starts 10 units past the corner and looks back toward it. A first
	/// hit within 0.3 of the corner counts. A first hit farther away means something on that layer
	/// lies in between, and the corner is rejected at once. If neither probe hits anything, the
	/// corner is rejected too.
	/// </summary>
	private bool VertIsValid(Vector3 _vert_in_world)
	{
		Ray ray;
		ray=new Ray();

		ray.origin=_vert_in_world+dir*10;
		ray.direction=-dir;

		RaycastHit raycast;

		bool one_is_valid=false;

        if(Physics.Raycast(ray,out raycast, 100, 1 << this.gameObject.layer))
		{
			if(Vector3.Distance(raycast.point,_vert_in_world)<0.3f)
			{
				one_is_valid=true;
			}else{

				return false;

			}
		}


		ray.origin=_vert_in_world-dir*10;
		ray.direction=dir;
		
        if(Physics.Raycast(ray, out raycast, 100, 1 << this.gameObject.layer))
		{
			if(Vector3.Distance(raycast.point,_vert_in_world)<0.3f)
			{
				one_is_valid=true;
			}else{
				
				return false;
				
			}
		}

		if(one_is_valid)
		return true;
		else
			return false;
	}

	/// <summary>
	/// Uses RaycastAll and considers only hits on this box's own transform, so other boxes on the
	/// same layer never block. Any such hit 0.3 or more from the corner rejects it, wherever it
	/// sits in the hit array.
	/// </summary>
	private bool VertIsValidIgnoreBoxes(Vector3 _vert_in_world)
	{
		Ray ray;
		ray=new Ray();
		
		ray.origin=_vert_in_world+dir*10;
		ray.direction=-dir;
		
		RaycastHit[] raycast;

		bool one_is_valid=false;
        raycast = Physics.RaycastAll(ray, 100, 1 << this.gameObject.layer);
        for (int i=0;i<raycast.Length;i++)
		{
			if(raycast[i].transform==this.transform)
			{
				if(Vector3.Distance(raycast[i].point,_vert_in_world)<0.3f)
				{
					one_is_valid=true;
				}else{
					
					return false;
					
				}
			}
		}

		ray.origin=_vert_in_world-dir*10;
		ray.direction=dir;

        raycast = Physics.RaycastAll(ray, 100, 1 << this.gameObject.layer);
        for (int i=0;i<raycast.Length;i++)
		{
			if(raycast[i].transform==this.transform)
			{
				if(Vector3.Distance(raycast[i].point,_vert_in_world)<0.3f)
				{
					one_is_valid=true;
				}else{
					
					return false;
					
				}
			}
		}

		if(one_is_valid)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// With true, every per-corner particle is activated. The first ones, up to the number of
	/// cached plane hits, move to those points; the rest keep their previous positions. The
	/// whole-box particle copies the box's pose. With false, all particles are hidden. The
	/// particles exist only after Initialize.
	/// </summary>
	public void ShowAsResolved(bool _value)
	{
		if(_value)
		{
			for(int i = 0; i < list_particles_correct.Count;i++)
			{
				list_particles_correct[i].SetActive(_value);
				if(i < list_positions_on_plane.Count)
				{
                	list_particles_correct[i].transform.position=list_positions_on_plane[i];
					list_particles_correct[i].SetActive(true);
                }
                else
                {
					list_particles_correct[i].SetActive(true);
                }
			}
			for (int i = 0; i < list_positions_on_plane.Count; i++)
			{
				list_particles_correct[i].SetActive(true);
			}
			particle_box_well_placed.transform.position=transform.position;
			particle_box_well_placed.transform.rotation=transform.rotation;
		}else{
			for(int i=0;i<list_particles_correct.Count;i++)
			{
				list_particles_correct[i].SetActive(_value);
			}
		}
		particle_box_well_placed.SetActive(_value);
	}
}
