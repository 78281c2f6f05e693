/// <summary>
/// An object that finishes its own placement once it is put down.
/// </summary>
public interface ICustomPlacement
{
    void CustomPlacement(bool _from_pull_manager = false);
}
