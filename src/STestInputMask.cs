/*
 * MaskInput hands the Inspector-set list of valid input names to the singleton input manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class STestInputMask : MonoBehaviour {

	[SerializeField]
	List<string> list_valid_inputs = new List<string>();

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	}

	void MaskInput(){
		Singleton.Instance.InputManager.MaskInput(list_valid_inputs);
	}
	
}
