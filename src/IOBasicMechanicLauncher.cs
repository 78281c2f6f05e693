/*
 * Drives the puzzle mechanics on the same object as this interactive object, gated by an energy
 * receiver on that object. Start subscribes to the receiver's energy received and lost events,
 * then runs the matching handler so interactability matches the current state. Energy changes,
 * player interaction and direct calls each rebuild the list of IPuzzleMechanic components and
 * forward to every entry. While has_focus is set, Update copies the left stick axes into each
 * listed mechanic every frame. With do_once, the first triggered run marks the launcher done and
 * blocks further interaction.
 */
using UnityEngine;
using System.Collections.Generic;

public class IOBasicMechanicLauncher : IOBasicObject
{
	/// <summary>
	/// When true, the first run of the mechanics sets done and calls BlockInteract, and later
	/// energy gains no longer re-enable interaction.
	/// </summary>
	public bool do_once = false;
	protected bool done;
	/// <summary>
	/// Set by subclasses while the player operates the mechanism; Update feeds input only while it
	/// is true.
	/// </summary>
	public bool has_focus = false;
	/// <summary>
	/// When true, every energy gain also runs the linked mechanics without any player interaction.
	/// </summary>
	public bool launch_automatic = false;
	
	/// <summary>
	/// Rebuilt by RefreshListMecanics before each broadcast; Update reads it as last filled, so it
	/// stays empty until the first energy event or run.
	/// </summary>
	protected List<IPuzzleMechanic> list_linked_mechanics = new List<IPuzzleMechanic>();
	
	private SEnergyReceiverComponent energy_linked;
	public SEnergyReceiverComponent EnergyLinked
	{
		get { return energy_linked; }
	}
	
	private InputManager input_manager;

	public override void Start () 
	{
		energy_linked = GetComponent<SEnergyReceiverComponent>();
		if(energy_linked != null)
		{
			energy_linked.OnEnergyReceivedEvent.AddListener(LogicOnEnergyReceived);
			energy_linked.OnEnergyLostEvent.AddListener(LogicOnEnergyLost);
			// Listeners fire only on later changes, so the current state is applied once here; a
			// receiver that is already powered makes the object interactable during Start.
			if(energy_linked.HasEnergy)
				LogicOnEnergyReceived();
			else
				LogicOnEnergyLost();
		}
		else
		{
			// Without the receiver no listeners are registered, and DoLinkedMechanics and
			// InteractWithPlayer, which read the receiver, depend on it being present.
			Debug.LogError("Energy Component not added in component " + transform.name);
		}
		input_manager = Singleton.Instance.InputManager;
		
	}

	public override void Update()
	{
		if(has_focus == true)
		{
			if(list_linked_mechanics.Count > 0)
			{
				for(int i = 0; i < list_linked_mechanics.Count; i++)
				{
					list_linked_mechanics[i].HorizontalInput = input_manager.GetAxisValue("HorizontalLeft");
					list_linked_mechanics[i].VerticalInput = input_manager.GetAxisValue("VerticalLeft");
				}
			}
		}
	}

	public override TYPE_UI_INTERACT TypeInteractUI 
	{
        get { return TYPE_UI_INTERACT.MECHANISM; }
    }
	
	private void RefreshListMecanics()
	{
		// Clearing first keeps repeated refreshes from adding duplicates, and picks up mechanics
		// added or removed since the last call.
		list_linked_mechanics.Clear();
		list_linked_mechanics.AddRange(GetComponents<IPuzzleMechanic>());
	}
	
	private void LogicOnEnergyReceived()
	{
		// Power re-enables interaction unless a do_once launcher has already run; with do_once and
		// done both true, CanInteract is left as it was.
		if(!do_once || !done)
		{
			CanInteract = true;
		}
		if(launch_automatic == true)
		{
			DoLinkedMechanics();
		}
		// Mechanics are notified after the automatic run, so with launch_automatic they get
		// DoPuzzleBehaviour before OnEnergyReceived.
		EnergyReceivedMechanics();
	}
	
	private void LogicOnEnergyLost()
	{
		CanInteract = false;
		EnergyLostMechanics();
	}
	
	protected virtual void EnergyReceivedMechanics()
	{
		RefreshListMecanics();
		for(int i = 0; i < list_linked_mechanics.Count; i++)
		{
			list_linked_mechanics[i].OnEnergyReceived();
		}	
	}
	
	protected virtual void EnergyLostMechanics()
	{
		RefreshListMecanics();
		for(int i = 0; i < list_linked_mechanics.Count; i++)
		{
			list_linked_mechanics[i].OnEnergyLost();
		}
	}

	public override void InteractWithPlayer(SCharacterManager _character)
	{
		if(EnergyLinked.HasEnergy == true)
		{
			DoLinkedMechanics();
		}
		base.InteractWithPlayer(_character);
	}

	public void DoLinkedMechanics()
	{
		// Returning before done is touched means an unpowered call neither runs the mechanics nor
		// uses up a do_once.
		if(energy_linked.HasEnergy == false)
		{
			return;
		}
		if(do_once == true)
		{
			done = true;
			BlockInteract();
		}
		RefreshListMecanics();
		if(list_linked_mechanics.Count > 0)
		{
			for(int i = 0; i < list_linked_mechanics.Count; i++)
			{
				list_linked_mechanics[i].DoPuzzleBehaviour();
			}
		}
	}
	
	/// <summary>
	/// Same as DoLinkedMechanics without the energy check, so it runs the mechanics and uses up a
	/// do_once whatever the receiver state.
	/// </summary>
	public void DoLinkedMechanicsNoEnergy()
	{
		if(do_once == true)
		{
			done = true;
			BlockInteract();
		}
		RefreshListMecanics();
		if(list_linked_mechanics.Count > 0)
		{
			for(int i = 0; i < list_linked_mechanics.Count; i++)
			{
				list_linked_mechanics[i].DoPuzzleBehaviour();
			}
		}
	}
}
