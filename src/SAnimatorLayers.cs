/// <summary>
/// Names of animator layers, the keys of SAnimatorHashIds.dic_animator_layers (filled from the
/// animator's own layer names).
/// </summary>
public static class SAnimatorLayers
{
    public const string Strafe = "Strafe";
    public const string PullMechAimIdle = "PullMechAimIdle";
}
