/*
 * Tutorial step on the polaroid camera that ends on either a light change or a focus change.
 * EnterModule sets TutorialActive on SPolaroidCameraBehaviour after the base call. ExitModule
 * clears it and then pushes my_tutorial_manager back as input receiver.
 */
using UnityEngine.Events;
using UnityEngine;

public class SPTAdjustLightPolaroidCameraModule : STutorialModuleBase {
	
	public override void EnterModule(UnityAction _callback, GameObject _go){
		base.EnterModule (_callback, _go);
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().TutorialActive = true;
	}
	
	
	public override void ModuleLogic(){
		base.ModuleLogic ();
	}
	
	
	public override void ExitModule(){
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().TutorialActive = false;
		Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
		base.ExitModule ();
	}
	
	
	public override void SetEventListeners(){
		Singleton.Instance.InputManager.DequeReceiver ();
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().OnLightChange.AddListener(ListeningMethod);
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().OnFocusChange.AddListener(ListeningMethod);
		base.SetEventListeners();
	}
	
	
	/// <summary>
	/// Both subscriptions are removed whichever event fired, so the other event cannot call the
	/// handler a second time.
	/// </summary>
	public override void ListeningMethod(){
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().OnLightChange.RemoveListener(ListeningMethod);
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().OnFocusChange.RemoveListener(ListeningMethod);
		base.ListeningMethod ();	
	}
}
