/// <summary>
/// One step of a scripted character (or mirror character) sequence.
/// </summary>
public interface ICharacterBaseInstruction
{
    void ExecMyself();
}
