/*
 * Interacting fades the blocking door's material opacity from 1 to 0 over about one second, then
 * disables the door's collider.
 */
using UnityEngine;
using System.Collections;

public class SIOPutStick : IOBasicObject {

	[SerializeField]
	GameObject block_door;
	Material mat_block_door;

	public override void Start ()
	{
		base.Start ();

		mat_block_door = block_door.GetComponent<MeshRenderer>().material;
	}

	public override void InteractWithPlayer (SCharacterManager _character)
	{
		base.InteractWithPlayer (_character);


		VanishDoor();
	}

	void VanishDoor(){
		StartCoroutine(VanishDoorRutine());
	}

	IEnumerator VanishDoorRutine(){
		float actual_time = 0;

		while(true){
			
			actual_time += Time.deltaTime;
			// Lerp clamps its factor, so once actual_time passes 1 the opacity stays at 0.
			mat_block_door.SetFloat("_Opacity", Mathf.Lerp(1, 0, actual_time));
			if(actual_time >= 1)
				break;
			
			yield return null;

		}

		block_door.GetComponent<Collider>().enabled = false;

	}


}
