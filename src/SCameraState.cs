using UnityEngine;

/// <summary>
/// Base for camera states; each state overrides only the hooks it uses, and the rest do nothing.
/// </summary>
public class SCameraState
{

	protected Transform player_follow;

	private CAMERA_STATE my_state;
	public virtual CAMERA_STATE MyState
	{
		get
		{
			return my_state;
		}
	}
	public SCameraState PreviousState
	{
		get;
		set;
	}
	public SCameraController CameraController
	{
		get;
		set;
	}

	public SCameraState()
	{
		CameraController = Singleton.Instance.CameraController;

        player_follow = Singleton.Instance.CharacterManager.PlayerFollow;

		// Every state built adds a listener, so events reach each constructed state whether or not
		// it is active.
		Singleton.Instance.GameEventManager.camera_events.AddListener(AuxMethod);
	}

	//Llamado la primera vez que se entra en el estado
	public virtual void OnEnterState()
	{

	}
	//Después de la camara se ha movido
	public virtual void StateUpdate()
	{

	}

	public virtual void StateLateUpdate()
	{

	}

	public virtual void StateFixedUpdate()
	{

	}

	//Se llama antes de hacer el cambio
	public virtual void OnExitState()
	{

	}
	public virtual void CallBack()
	{
		Debug.Log("SCameraState callback");
	}

	/// <summary>
	/// Non-virtual entry point, so the listener added in the constructor still reaches overrides of
	/// ReceiveEvent.
	/// </summary>
	public void AuxMethod(SCameraEventActions _camera_event_action) {
		ReceiveEvent(_camera_event_action);
	}

	public virtual void ReceiveEvent(SCameraEventActions _camera_event_action) {

	}

    public virtual void RightButton()
    {

    }

    public virtual void ButtonR3Down()
    {

    }

	public virtual void MiddleButtonDown() {

	}

}
