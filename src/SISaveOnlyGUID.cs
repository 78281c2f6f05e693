/// <summary>
/// Marks an object that needs an SGUID but saves no data of its own.
/// </summary>
public interface SISaveOnlyGUID
{
}
