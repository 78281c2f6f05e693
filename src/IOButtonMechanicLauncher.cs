/*
 * Runs the linked mechanics whenever a collider enters this object's trigger while interaction is
 * allowed.
 */
using UnityEngine;

public class IOButtonMechanicLauncher : IOBasicMechanicLauncher {
	
	public override void OnTriggerEnter(Collider _other)
	{
		if(CanInteract == false)
			return;
		DoLinkedMechanics();
	}
}
