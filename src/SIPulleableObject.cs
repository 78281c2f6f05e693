/// <summary>
/// Something the pull manager can pull, push and let go of.
/// </summary>
public interface SIPulleableObject
{
    void PullObject();

    void PushObject();

    void LeaveObject();
}
