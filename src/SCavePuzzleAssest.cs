/*
 * Drives the scene assets tied to a cave puzzle. A platform material's opacity gradient is reset
 * and then faded in. A blocker volume blinks out and stops blocking. When the puzzle is resolved,
 * door animators open and a sound event plays. Each method skips its work when its serialized
 * reference is unassigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SCavePuzzleAssest : MonoBehaviour {

	[SerializeField]
	private Transform platform;

	[SerializeField]
	private Transform door_transform;

	public Transform DoorTransfor{get{return door_transform;}}

	[SerializeField]
	private GameObject black_volume;

	// Use this for initialization
	void Start () {
	
	}

	public void SetAsInitial()
	{
		// -1 is the start value that RutineFadeInWater lerps from.
		if(platform!=null)platform.GetComponent<MeshRenderer>().material.SetFloat("_OpacityGradient",-1f);
	}

	public void UnlockPuzzle()
	{
		if(platform!=null)StartCoroutine(RutineFadeInWater());
	}

	public void HideBlocker()
	{
		if(black_volume!=null)
		{
			black_volume.GetComponent<Animator>().ResetTrigger("Blink");
			black_volume.GetComponent<Animator>().SetTrigger("Blink");
			// Disabling the collider lets the player pass while the blink animation is still
			// playing.
			black_volume.GetComponent<Collider>().enabled=false;
		}
	}
	
	public void DoPuzzleResolvedLogic()
	{
		if(door_transform!=null)
		{
			List<Animator> anis=new List<Animator>();

			// GetComponentsInChildren also returns an Animator on the door object itself.
			anis.AddRange(door_transform.GetComponentsInChildren<Animator>());

			for(int i=0;i<anis.Count;i++)
			{
				anis[i].ResetTrigger("OpenDoors");
				anis[i].SetTrigger("OpenDoors");
			}


			AkSoundEngine.PostEvent("EOpenDoors",door_transform.gameObject);
		}
	}

	private IEnumerator RutineFadeOutBlackVoplume()
	{
		Material material_to_fade=black_volume.GetComponent<MeshRenderer>().material;


		float actual_time=0;
		float seconds_fade=2f;
		float delta=(1)/seconds_fade;
		
		while(true)
		{
			actual_time+=delta*Time.deltaTime;
			
			float percentage=actual_time/seconds_fade;
			
			
			material_to_fade.SetFloat("_Opacity",Mathf.Lerp(1,0f,percentage));
			
			if(actual_time>=seconds_fade)
				break;
			
			yield return null;
		}
	}

	private IEnumerator RutineFadeInWater()
	{
		// Reading .material gives this renderer its own material instance, so the fade leaves
		// other objects that share the asset unchanged.
		Material material_to_fade=platform.GetComponent<MeshRenderer>().material;
		
		
		// actual_time grows at half of real time and the loop ends at 2, so the fade lasts about 4
		// seconds. After 2 real seconds, percentage is 0.5 and the gradient is Lerp(-1, 0.4, 0.5)
		// = -0.3.
		float actual_time=0;
		float seconds_fade=2f;
		float delta=(1)/seconds_fade;
		
		while(true)
		{
			actual_time+=delta*Time.deltaTime;
			
			float percentage=actual_time/seconds_fade;
			
			
			material_to_fade.SetFloat("_OpacityGradient",Mathf.Lerp(-1,.4f,percentage));
			
			if(actual_time>=seconds_fade)
				break;
			
			yield return null;
		}
	}
}
