/// <summary>
/// Something an energy emitter can reach.
/// </summary>
public interface IEnergyReceiver
{
    void OnEnergyReceived(IEnergyEmitter _energy_received);

    void OnEnergyLost(IEnergyEmitter _energy_lost);
}
