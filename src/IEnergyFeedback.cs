/// <summary>
/// A visual or sound reaction to its receiver gaining or losing energy (driven by SEnergyFeedback).
/// </summary>
public interface IEnergyFeedback
{
    void EnergyReceived();

    void EnergyLost();
}
