/*
 * Marks an object as powered while at least one ray emitter is hitting it. While powered, it
 * re-aims its child emitters every frame so the ray continues onward. Emitters report through
 * ReceiveRay and LostRay, which keep a set of current hitters. The first hitter turns energy on,
 * and removing the last one turns it off. Each energy change toggles the child emitters, their
 * particles and an optional water-fill effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SRayReceiverObject : MonoBehaviour,SIRayReceiver
{	
	protected SRayEmitterObject ray_colliding;
	protected List<SRayEmitterObject> list_rays_object=new List<SRayEmitterObject>();

	private Rigidbody parent_rigidbody;

	public bool HasEnergy{get;set;}

	private List<SIRayEmitter> list_emitters_hitting_me=new List<SIRayEmitter>();


	[SerializeField]
	private GameObject water_box_mesh;

	private MeshRenderer water_box_meshrender;

	public UnityEvent OnEnergyReceived=new UnityEvent();
	public UnityEvent OnEnergyLost=new UnityEvent();

	private bool is_type_45;

	public virtual void Awake()
	{
		parent_rigidbody=GetComponentInParent<Rigidbody>();
		// Passing true includes inactive children; the emitters stay inactive until energy
		// arrives.
		list_rays_object.AddRange(GetComponentsInChildren<SRayEmitterObject>(true));
		for(int i=0;i<list_rays_object.Count;i++)
		{
			list_rays_object[i].IsActive=false;
		}

		// Colliders stay off between Awake and Start, so no ray can register a hit before Start
		// has put the object in its unpowered state.
		foreach(Collider col in GetComponents<Collider>())
		{
			col.enabled=false;
		}

		// Requires an SBoxRayReceiver on this object or on a parent.
		is_type_45=GetComponentInParent<SBoxRayReceiver>().Is45;

		if(water_box_mesh==null) return;

		water_box_meshrender=water_box_mesh.GetComponentInChildren<MeshRenderer>();

		EmptyWater();
	}

	public virtual void Start()
	{
		LogicEnergyLost();

		foreach(Collider col in GetComponents<Collider>())
		{
			col.enabled=true;
		}
	}

	private IEnumerator LockBoxesAround(Quaternion _q)
	{
		yield return null;
		
		parent_rigidbody.rotation=_q;
	}

	public virtual void Update()
	{
		if (HasEnergy)
		{
			for (int i = 0; i < list_rays_object.Count; i++)
			{
				// Origins and directions are refreshed from the emitters' transforms each frame,
				// so the rays follow the box as it moves or rotates.
				list_rays_object[i].Origin = list_rays_object[i].transform.position;
				list_rays_object[i].Direction = list_rays_object[i].transform.forward;
				list_rays_object[i].UpdateRayLogic();
			}
        }
	}

	public virtual void ReceiveRay(SIRayEmitter _ray_emitter,Vector3 _dir,Vector3 _col_point)
	{
		if(!list_emitters_hitting_me.Contains(_ray_emitter))
		{
			list_emitters_hitting_me.Add(_ray_emitter);
		}

		// Only the first distinct emitter switches energy on. While that emitter is the sole
		// hitter, each repeated report from it runs LogicEnergyReceived again. The cast requires
		// the emitter to be an SRayEmitterObject.
		if(list_emitters_hitting_me.Count==1)
		{
			ray_colliding=(SRayEmitterObject)_ray_emitter;
			LogicEnergyReceived();
		}
	}
	public virtual void LostRay(SIRayEmitter _ray_emitter)
	{
		if(list_emitters_hitting_me.Contains(_ray_emitter))
		{
			list_emitters_hitting_me.Remove(_ray_emitter);
		}

		// Also reached when an unknown emitter is reported while the set is already empty, which
		// runs LogicEnergyLost again.
		if(list_emitters_hitting_me.Count==0)
		{
			LogicEnergyLost();
			ray_colliding=null;
		}
	}



	public virtual void LogicEnergyReceived()
	{
		HasEnergy=true;
		for(int i=0;i<list_rays_object.Count;i++)
		{
			list_rays_object[i].IsActive=true;
			list_rays_object[i].EnableStartEndParticles();
		}

		FillWithWater();
	}


	private void FillWithWater()
	{
		if(water_box_mesh==null) return;
		// Material slot 1 holds the water effect, so the renderer needs at least two materials.
		water_box_meshrender.materials[1].SetFloat("_IsActive",1f);
		water_box_mesh.GetComponentInChildren<ParticleSystem>().Play();
	}
	private void EmptyWater()
	{
		if(water_box_mesh==null) return;
		water_box_meshrender.materials[1].SetFloat("_IsActive",0f);
		water_box_mesh.GetComponentInChildren<ParticleSystem>().Stop();
	}

	public virtual void LogicEnergyLost()
	{
		HasEnergy=false;
		for(int i=0;i<list_rays_object.Count;i++)
		{
			list_rays_object[i].IsActive=false;
			list_rays_object[i].HideParticles(0);
			list_rays_object[i].DisableStartEndParticles();
		}

		EmptyWater();
	}

	public void SetActive(bool _value)
	{
		// Only the first Collider is toggled, whereas Awake and Start switch all of them.
		GetComponent<Collider>().enabled=_value;
	}
}
