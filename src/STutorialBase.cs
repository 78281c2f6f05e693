using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs its modules in list order; each module calls NextTutorialModule back when done.
/// </summary>
public class STutorialBase : MonoBehaviour {

	#region FlowVariables

	/// <summary>
	/// Index into module_list of the running module; it equals Count once the tutorial is over.
	/// </summary>
	private int module_counter;
	protected bool tutorial_launched = false;

	#endregion


	#region DataVariables

	public string subkey = string.Empty;

	#endregion


	#region ContainerVariables

	public List<List<string>> texts = new List<List<string>>();

	public List<STutorialModuleBase> module_list = new List<STutorialModuleBase>();

	#endregion


	#region MonobehaviourMethods

	public virtual void Start(){
		// Texts are reloaded whenever the language changes, even mid-tutorial.
		Singleton.Instance.TextManager.OnLanguageChanged.AddListener (RefreshTexts);
	}

	#endregion


	#region PublicMethods

	/// <summary>
	/// Public method to start this tutorial.
	/// </summary>
	public virtual void StartTutorial(){
		// A tutorial runs once per object; tutorial_launched is never reset, so it cannot be
		// restarted.
		if (tutorial_launched){
			return;
		}


        // Texts are loaded before the first module is entered so it shows current-language text.
        // An empty module_list throws here.
        RefreshTexts();
		tutorial_launched = true;
        module_counter = 0;
		module_list [module_counter].EnterModule (NextTutorialModule, gameObject);
	}


	/// <summary>
	/// After a module has finished, this method starts the next.
	/// </summary>
	public virtual void NextTutorialModule(){
		module_counter++;
		// After the last module, the input mask is cleared so the player is no longer restricted.
		if (module_counter == module_list.Count) {
			Singleton.Instance.InputManager.ClearMaskInput ();
			Debug.Log("Tutorial Finished!");
		}
		else {
			module_list [module_counter].EnterModule (NextTutorialModule, gameObject);
		}
	}


    /// <summary>
    /// Sets the A input listener.
    /// </summary>
    public virtual void OnInputButtonADown(){
		Singleton.Instance.UITutorialText.NextPanelFinalEventCallback ();
	}


	/// <summary>
	/// Refreshs the texts.
	/// </summary>
	public virtual void RefreshTexts(){}

	#endregion
}
