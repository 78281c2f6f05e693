/*
 * Base for the wife ghost's actions: Initialize gives it the ghost, StartAction and FinishAction
 * raise OnActionStarted and OnActionFinished, and subclasses override these along with the empty
 * player range hooks. When CanShowGizmos is on, the editor draws a MovePosition icon above the
 * action.
 */
using UnityEngine;
using UnityEngine.Events;

/* This class is base of every action the wife can perform*/
public class SWifeAction : MonoBehaviour, ISWifeActionGizmo {

	private SGhostCharacter wife_ghost;
    [SerializeField]
	public float delay_start;
    [SerializeField]
	public float delay_end;
	public float offset_gizmo_height;

	[HideInInspector]
	public UnityEvent OnActionStarted = new UnityEvent();
	[HideInInspector]
	public UnityEvent OnActionFinished = new UnityEvent();

	#region Gizmos Interface
	private bool can_show_guizmos;
    #endregion
    #region Properties
    public SGhostCharacter WifeGhost{
        get { return wife_ghost; }
        set { wife_ghost = value; }
    }
    public bool CanShowGizmos{
        get { return can_show_guizmos; }
        set { can_show_guizmos = value; }
    }
    #endregion
    #region MonoBehaviour functions
    void Start()
    {
		
    }
    void Update()
    {
		
    }

    #endregion

    #region Action functions

    public virtual void Initialize(SGhostCharacter _wife_ghost){
		WifeGhost = _wife_ghost;
	}

	public virtual void Restart(){
		
	}

    public virtual void StartAction(){
		if (OnActionStarted != null) {
			OnActionStarted.Invoke(); 
		}
	}

    public virtual void FinishAction() {
		if (OnActionFinished != null){
			OnActionFinished.Invoke();
		}
	}

	public virtual void PlayerEntersRange() { }
    public virtual void PlayerExitsRange() { }
	/// <summary>
	/// The range hooks do nothing here, so only subclasses that override them react to the player.
	/// </summary>
	public virtual void PlayerEnterCloseRange() { }
	public virtual void PlayerExitCloseRange() { }

    #endregion

    public virtual void DebugGizmos() { 

	}

	public virtual void OnDrawGizmos() {
        if(CanShowGizmos){
			// offset_gizmo_height lifts the icon above the object's position so it is not hidden
			// in the ground.
			Gizmos.DrawIcon(transform.position + Vector3.up * offset_gizmo_height, "MovePosition");
        }
	}
}
