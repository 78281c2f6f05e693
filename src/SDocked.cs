/*
 * Handles the boat state for being moored. Entering it restores the camera field of view, disables
 * boat control, stops all boat motion and plays the idle animation. It then starts a fade whose
 * callback, FadeIn, moves the player onto the dock. SetDockingMooragePoint must be called
 * beforehand, because FadeIn reads the dock transform.
 */
using UnityEngine;

public class SDocked : SBoatState {
    SBoatManager sboat_manager;
    SBoatNavigation boat_navigation;
    Transform dock_transform;

    public SDocked() {
        sboat_manager = Singleton.Instance.BoatManager;
        boat_navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
    }

    public override SBoatState.BOATSTATE MyState {
        get {
            return SBoatState.BOATSTATE.DOCKED;
        }
    }

    public override void OnChangeState() {
        base.OnChangeState();

        Singleton.Instance.CameraManager.GetCurrentCamera().fieldOfView = sboat_manager.OrigFov;
        sboat_manager.Boat_State = MyState;
        boat_navigation.BoatControl(false);        
        // FadeIn is passed as the callback of this fade, so the player is moved there rather than
        // here.
        Singleton.Instance.UIFadeManager.FadeOut(0.25f, 0.25f, FadeIn);
        // The rigidbody velocity, the navigation's own velocity, its speed and its throttle input
        // are all zeroed so the boat stays still once docked.
        boat_navigation.GetComponent<Rigidbody>().velocity = Vector3.zero;
        boat_navigation.velocity = Vector3.zero;
        boat_navigation.CurrentBoatSpeed = 0f;
        boat_navigation.CustomInputRightTrigger = 0f;

        if (sboat_manager.GetComponent<SBoatAnimatorManager>() != null) {
            sboat_manager.GetComponent<SBoatAnimatorManager>().PlayBoatIdle(true);
        }
    }

   public void FadeIn() {
        Singleton.Instance.UIFadeManager.FadeIn(0.25f, 0.25f);
        GameObject character_go = Singleton.Instance.CharacterController.gameObject;
        // The character is placed two units above the dock point and its velocity is cleared, so
        // it carries no earlier momentum.
        character_go.transform.position = dock_transform.position + Vector3.up * (2);
        character_go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.NORMAL);
        Singleton.Instance.CameraController.AlignCameraBehindInstantly();
        dock_transform.GetComponent<IODockObject>().ForcePlaceBoatAtDockingPoint();
        
        //controla que si tiene en cuenta la isla o no
        IslandGenerator isl_gen = dock_transform.GetComponentInParent<IslandGenerator>();
        // A dock that sits inside an island makes that island the character's current island. A
        // dock outside any island moves the pathfinding graph bounds to the boat instead.
        if (isl_gen != null) {
            Singleton.Instance.CharacterManager.CurrentIsland = isl_gen.transform;
        } else {
            Singleton.Instance.AstarPathManager.MoveGraphBoundsToBoat();
        }
        
        //Esto hace que los sonidos de la cuerda del barco se reposicionen como tienen q estar y no arrastren basura de aghi
        Singleton.Instance.BoatManager.GetComponentInChildren<Cloth>().ClearTransformMotion();

        Singleton.Instance.BoatManager.ReleaseFocus();
    }

    public void SetDockingMooragePoint(Transform _t) {
        dock_transform = _t;
    }
}
