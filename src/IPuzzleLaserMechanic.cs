/// <summary>
/// A puzzle mechanism that SRay beams reach.
/// </summary>
public interface IPuzzleLaserMechanic : IPuzzleMechanic
{
    void ReceiveRay(SRay _ray);

    void LoseRay(SRay _ray);
}
