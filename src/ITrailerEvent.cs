/// <summary>
/// A step of a trailer sequence, started and stopped by STrailerSequence.
/// </summary>
public interface ITrailerEvent
{
    void StartLogic();

    void StopLogic();
}
