/*
 * Tutorial step that ends when the SScreenshotBehaviour on the polaroid camera raises OnTakeShot.
 * SetEventListeners pops the input receiver before subscribing, and the handler unsubscribes so it
 * fires once. ExitModule pushes my_tutorial_manager back.
 */
using UnityEngine.Events;
using UnityEngine;

public class SPTTakeShotPolaroidCameraModule : STutorialModuleBase {
	
	public override void EnterModule(UnityAction _callback, GameObject _go){
		base.EnterModule (_callback, _go);
	}
	
	
	public override void ModuleLogic(){
		base.ModuleLogic ();
	}
	
	
	public override void ExitModule(){
		Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
		base.ExitModule ();
	}
	
	
	public override void SetEventListeners(){
		Singleton.Instance.InputManager.DequeReceiver ();
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SScreenshotBehaviour>().OnTakeShot.AddListener(ListeningMethod);
		base.SetEventListeners();
	}
	
	
	public override void ListeningMethod(){
		Singleton.Instance.CameraManager.polaroid_cam.GetComponent<SScreenshotBehaviour>().OnTakeShot.RemoveListener(ListeningMethod);
		base.ListeningMethod ();	
	}
}
