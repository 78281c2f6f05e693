/// <summary>
/// Something the player or the boat can interact with through SWorldInteraction.
/// </summary>
public interface IInteractive
{
    bool CanInteract { get; }

    void InteractWithPlayer(SCharacterManager _character);

    void InteractWithBoat();

    void EnterRangeWithPlayer();

    void EnterRangeWithBoat();

    void OutRange();

    void ShowUI();

    void HideUI();

    bool IsObjectNeededEquipped();
}
