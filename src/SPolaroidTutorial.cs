using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Three-step camera tutorial: take the camera out, adjust light or focus, take a shot. Module
/// order here is the order the steps run in.
/// </summary>
public class SPolaroidTutorial : STutorialBase {

	#region MonoBehaviourMethods

	private void Awake(){
		// Registers itself so other code can reach this tutorial through the singleton.
		Singleton.Instance.PolaroidTutorialManager = this;
		module_list.Add (new SPTTakeOutPolaroidCameraModule ());
		module_list.Add (new SPTAdjustLightPolaroidCameraModule ());
		module_list.Add (new SPTTakeShotPolaroidCameraModule ());
	}


	public override void Start(){
		base.Start ();
		RefreshTexts ();
	}


	private void Update(){}

	#endregion


	#region PublicMethods

	/// <summary>
	/// Public method to start this tutorial.
	/// </summary>
	public override void StartTutorial(){
		if (tutorial_launched){
			return;
		}
		
		base.StartTutorial ();
	}


	/// <summary>
	/// After a module has finished, this method starts the next.
	/// </summary>
	public override void NextTutorialModule(){
		base.NextTutorialModule ();
	}


	/// <summary>
	/// Sets the A input listener.
	/// </summary>
	public override void OnInputButtonADown(){
		base.OnInputButtonADown ();
	}


	/// <summary>
	/// Refreshs the texts.
	/// </summary>
	public override void RefreshTexts(){
		texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
		
		// One text list per module by index; the chunk must not have more entries than the three
		// modules.
		for (int i=0; i<texts.Count; i++){
			module_list[i].text_list.Clear();
			module_list[i].text_list.AddRange(texts[i]);
		}
	}
	
	#endregion
}
