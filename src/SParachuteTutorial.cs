using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Single-step tutorial that waits for the parachute state to be entered.
/// </summary>
public class SParachuteTutorial : STutorialBase {

	#region MonoBehaviourMethods

	private void Awake(){
		module_list.Add (new SPTTakeOutParachuteModule ());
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
		// Keyboard-and-mouse players get the "tutorials_keyboard" chunk; gamepad and any other
		// input type share "tutorials".
		InputManager.INPUT_TYPE actual_type = Singleton.Instance.InputManager.GetActualType();
		switch (actual_type){
		case InputManager.INPUT_TYPE.MOUSE:
			texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials_keyboard", subkey);
			break;

		case InputManager.INPUT_TYPE.GAMEPAD:
			texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
			break;

		default:
			texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
			break;
		}
		
		// Texts are matched to modules by index, so the chunk for subkey must hold no more entries
		// than module_list; with three entries here and one module, index 1 would throw.
		for (int i=0; i<texts.Count; i++){
			module_list[i].text_list.Clear();
			module_list[i].text_list.AddRange(texts[i]);
		}
	}
	
	#endregion
}
