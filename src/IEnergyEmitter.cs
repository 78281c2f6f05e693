/// <summary>
/// A source of energy, such as a ray.
/// </summary>
public interface IEnergyEmitter
{
    TYPE_ENERGY EnergyEmitted { get; }
}
