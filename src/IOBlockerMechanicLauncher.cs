/*
 * Makes the mechanism one the player pushes: interacting claims input, walks the character to
 * whichever of two anchor transforms is closer, then switches it to the push state parented to
 * that anchor. While focused, the inherited Update feeds the left stick into the linked mechanics.
 * Releasing B or the cancel key leaves the push state and tells each mechanic to exit. The object
 * needs an SpuzzleRotateAdvanced component, whose CharacterHasArrived flag is set on arrival and
 * cleared on cancel.
 */
using UnityEngine;

public class IOBlockerMechanicLauncher : IOBasicMechanicLauncher {
	
	[SerializeField]
	private Transform character_transform_left;
	public Transform CharacterTransformLeft
	{
		get { return character_transform_left; }
	}
	
	[SerializeField]
	private Transform character_transform_right;
	public Transform CharacterTransformRight
	{
		get { return character_transform_right; }
	}
	
	public override TYPE_UI_INTERACT TypeInteractUI
	{
        get { return TYPE_UI_INTERACT.MECHANISM; }
	}

	protected override bool IsHeightDependant
	{
		get { return false; }
	}

	public override void InteractWithPlayer(SCharacterManager _character)
	{
		base.InteractWithPlayer(_character);

		// Paired with DequeReceiver in CancelBlock.
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);

		HideUI();

		has_focus = true;
		
		Singleton.Instance.CharacterInstructionSystem.MoveTo(CalculateNearestTransform().position, 2f, 0f);
		
		// ChangeStateToPush runs through the instruction system after the move, and recomputes the
		// nearest anchor at that point.
		Singleton.Instance.CharacterInstructionSystem.StartExecutions(ChangeStateToPush , 0f);
	}
	
	private Transform CalculateNearestTransform()
	{
		Vector3 p = Singleton.Instance.CharacterController.transform.position;
		Vector3 dif_left = p - character_transform_left.position;
		Vector3 dif_right = p - character_transform_right.position;
		// The comparison is strict, so equal distances pick the right anchor; distances are full
		// 3D, height included.
		if(dif_left.magnitude < dif_right.magnitude)
			return character_transform_left;
		else
			return character_transform_right;
	}
	
	private void ChangeStateToPush()
	{
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PUSH);
		
		// Parenting the character to the anchor makes it follow the object while it is pushed.
		Singleton.Instance.CharacterController.transform.parent = CalculateNearestTransform().transform;
		
		Singleton.Instance.CharacterController.transform.rotation = CalculateNearestTransform().rotation;
		
		GetComponent<SpuzzleRotateAdvanced>().CharacterHasArrived = true;
	}
	
	public void OnInputButtonBUp()
	{
		CancelBlock();
	}
	private void OnInputCancelKeyboardDown()
	{
		CancelBlock();
	}
	
	private void CancelBlock()
	{
		// Acts only in the PUSH state, so a cancel before ChangeStateToPush has run, or a repeated
		// cancel, does nothing.
		if(Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PUSH)
		{
			Singleton.Instance.InputManager.DequeReceiver();
			
			GetComponent<SpuzzleRotateAdvanced>().CharacterHasArrived = false;
			
			Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
			
			has_focus = false;
			
			// Uses the list as last refreshed, without reading the components again.
			if(list_linked_mechanics.Count > 0)
			{
				for(int i = 0; i < list_linked_mechanics.Count; i++)
				{
					list_linked_mechanics[i].ExitPuzzleMechanic();
				}
			}
			
			if(gameObject.GetComponent<SpuzzleRotateAdvanced>() != null)
			{
				gameObject.GetComponent<SpuzzleRotateAdvanced>().StopSound();
			}
		}
	}
}
