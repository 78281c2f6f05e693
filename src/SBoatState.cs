using UnityEngine;

/// <summary>
/// Base state; every hook does nothing unless a subclass overrides it.
/// </summary>
public class SBoatState : IInteractive {

    public enum BOATSTATE {
        SAILING,
        DOCKED,
        DOCKING,
        MENU,
        TRAILER,
        AUTOSAIL,
        FIRSTSAIL,
    }

    BOATSTATE my_state;
    bool can_interact = true;

    /// <summary>
    /// Subclasses override this; my_state is never assigned here, so the base returns the enum
    /// default, SAILING.
    /// </summary>
    public virtual BOATSTATE MyState { get { return my_state; } }
    /// <summary>
    /// Always true, because can_interact is never changed.
    /// </summary>
    public bool CanInteract { get { return can_interact; } }

    #region Boat Events
    /// <summary>
    /// Queda reservado por si es necesario realizar algo especial al entrar en el estado
    /// </summary>
    public virtual void OnChangeState() {

    }

    /// <summary>
    /// Abre el menú de packs y habilidades del barco TUTORIAL y DEMO
    /// </summary>
    public virtual void OnBoatXButton() {
    }

    /// <summary>
    /// Abre el menú de packs y habilidades del barco FINAL
    /// </summary>
    public virtual void OnBoatBButton() {

    }

    public virtual void OnInputSelectDown() {

    }
    #endregion

    #region Checking Object Interactive stuff
    public virtual void InteractWithPlayer(SCharacterManager _character) {

    }

    public virtual void InteractWithBoat() {

    }

    public virtual void EnterRangeWithPlayer() {

    }

    public virtual void EnterRangeWithBoat() {

    }

    public virtual void OutRange() {

    }

    public void ShowUI() {
    }

    public void HideUI() {
    }

    public bool IsObjectNeededEquipped() {
        return false;
    }
    #endregion
}
