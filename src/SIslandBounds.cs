/*
 * Computes an island's bounding box after all islands are loaded. If the object already has a
 * collider, its world bounds are taken as they are. Otherwise, at the end of the frame, the bounds
 * of every non-empty chunk are merged and a trigger BoxCollider is added to match. The stored
 * bounds then get a local-space center.
 */
using UnityEngine;
using System.Collections;

public class SIslandBounds : MonoBehaviour {

	Bounds encapsulated_bounds;
	public Bounds IslandBounds{get{return encapsulated_bounds;}}

	IslandGenerator island;
	
	void Awake () 
	{

	}
	void Start () 
	{
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(WaitAndCreate,3);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void WaitAndCreate()
	{
		if (GetComponent<Collider>() == null)
		{
			StartCoroutine(WaitFrameToCreate());
		}
		else
		{
			encapsulated_bounds = GetComponent<Collider>().bounds;
		}
	}
	IEnumerator WaitFrameToCreate()
	{
		yield return new WaitForEndOfFrame();
		CreateBounds();
	}
	void CreateBounds()
	{
		// Rotation is set to identity while measuring so the chunks' world-axis bounds line up
		// with the island's own axes; the collider built from them then fits once the rotation is
		// restored.
		Quaternion initial_rot = transform.rotation;
		transform.rotation = Quaternion.identity;

		island = GetComponent<IslandGenerator>();

		
		if (island == null)
		{
			return;
		}
		Transform chunk_parent = island.parent_chunks.transform;
		bool init_bounds = false;
		bool is_empty =false;
		// CREATE BOUNDS FROM ALL CHUNKS
		for (int i =0;i <chunk_parent.childCount;i++)
		{
			if (chunk_parent.GetChild(i).GetComponent<IslandChunk>().is_empty ==false)
			{


				// is_empty is true only until the first usable chunk initializes
				// encapsulated_bounds, so that chunk replaces the default bounds instead of being
				// merged with the origin.
				if (init_bounds == false)
				{
					is_empty = true;
				}
				else
				{
					is_empty = false;
				}
				Bounds encap = new Bounds();
				Collider c =chunk_parent.GetChild(i).GetComponent<Collider>();
			
				if (c!= null)
				{
					
					encap = c.bounds;
					
				}
				else
				{
					Renderer rend = chunk_parent.GetChild(i).GetComponent<Renderer>();
					if (rend != null)
					{
						encap = rend.bounds;
					}
				}
				
				
				
				// Chunks whose bounds center sits at the origin are ignored, including chunks with
				// neither a collider nor a renderer.
				if (encap.center != Vector3.zero)
				{
					if (is_empty == true)
					{
						
						encapsulated_bounds = encap;
						init_bounds = true;
					}
					else
					{
						
						encapsulated_bounds.Encapsulate(encap);
					}
				}
			}
			
		}

		// ADD COLLIDER
		BoxCollider col = gameObject.AddComponent<BoxCollider>();
		col.isTrigger = true;
		col.gameObject.layer = LayerMask.NameToLayer("TriggerCollider");
		col.center = transform.InverseTransformPoint(encapsulated_bounds.center);
		col.size = encapsulated_bounds.size;


		encapsulated_bounds.center = transform.InverseTransformPoint(encapsulated_bounds.center);
		transform.rotation = initial_rot;
	}
}
