/*
 * Tutorial step that ends when the polaroid camera's SPolaroidCameraBehaviour raises
 * OnFocusChange. SetEventListeners pops the input receiver and subscribes, and the handler
 * unsubscribes so it runs only once. ExitModule clears TutorialActive and pushes
 * my_tutorial_manager back as input receiver.
 */
using UnityEngine.Events;
using UnityEngine;

public class SPTAdjustFocusPolaroidCameraModule : STutorialModuleBase {
	
	public override void EnterModule(UnityAction _callback, GameObject _go){
		base.EnterModule (_callback, _go);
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
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().OnFocusChange.AddListener(ListeningMethod);
		base.SetEventListeners();
	}
	
	
	public override void ListeningMethod(){
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SPolaroidCameraBehaviour>().OnFocusChange.RemoveListener(ListeningMethod);
		base.ListeningMethod ();	
	}
}
