/// <summary>
/// Saved state of one get-together path: whether the animals already crossed it.
/// </summary>
[System.Serializable]
public class SSideMissionTogetherData : SBaseSaveData
{
    public bool is_completed = false;
}
