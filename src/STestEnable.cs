/*
 * OnEnable and OnDisable only set a local variable.
 */
using UnityEngine;

public class STestEnable : MonoBehaviour {

	public STestEnable ()
	{
	}

	public void OnEnable(){
		int i = 0;
	}

	public void OnDisable(){
		int i = 0;
	}

}
