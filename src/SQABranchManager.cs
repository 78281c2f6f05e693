/*
 * Holds the chosen story branch in one instance that survives scene loads. Any later copy destroys
 * its own GameObject.
 */
using UnityEngine;

public class SQABranchManager : MonoBehaviour {


	/// <summary>
	/// Stays NONE until SelectBranch or SetBranchFromEditor sets it.
	/// </summary>
	public BRANCHTYPE branch_selected = BRANCHTYPE.NONE;
	bool branch_chosen;

	public enum BRANCHTYPE{SOLO, HEARTBROKEN, COUPLE, NONE}

	public void SetBranchFromEditor(BRANCHTYPE _branch){
			branch_selected = _branch;
	}

	void Awake () {

		DontDestroyOnLoad(gameObject);

		if(Singleton.Instance.QABranchManager == null){
			Singleton.Instance.QABranchManager = this;
		}
		else{
			Destroy(gameObject);
		}
	}

	public void SelectBranch(BRANCHTYPE _branch){
		branch_selected = _branch;
	}
	
}
