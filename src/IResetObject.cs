/// <summary>
/// An island object that SResetIsland puts back to its start state, in three passes.
/// </summary>
public interface IResetObject
{
    void PreReset();

    void Reset();

    void PostReset();
}
