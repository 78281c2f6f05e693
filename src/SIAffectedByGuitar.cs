/// <summary>
/// Something on the current island that reacts to the guitar (driven by SGuitarManager).
/// </summary>
public interface SIAffectedByGuitar
{
    void StartBeingAffected();

    void StopBeingAffected();

    void InsideOfGuitarRange();

    void OutsideOfGuitarRange();
}
