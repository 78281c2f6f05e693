/*
 * Moves the player character to this object's world position and rotation through the shared
 * character controller.
 */
using UnityEngine;

public class SCustomIslandPlacementPlayer : MonoBehaviour
{
	/// <summary>
	/// Efectively teleport the player
	/// </summary>
	public void PlaceAtCustomPos()
	{
		Singleton.Instance.CharacterController.SetPosition(transform.position);
		Singleton.Instance.CharacterController.SetRotation(transform.rotation);
	}
}
