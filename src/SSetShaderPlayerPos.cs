/*
 * Each frame, publishes the player's position and speed as the global shader properties
 * _SPlayerPos and _SPlayerSpeed.
 */
using UnityEngine;

public class SSetShaderPlayerPos : MonoBehaviour {

	void Update () 
	{
		Shader.SetGlobalVector("_SPlayerPos", Singleton.Instance.CharacterController.transform.position);
		Shader.SetGlobalFloat("_SPlayerSpeed", Singleton.Instance.CharacterController.ActualSpeed);
	}
}
