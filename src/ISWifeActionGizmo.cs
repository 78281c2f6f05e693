/// <summary>
/// Lets a sequence turn each action's scene gizmo drawing on or off.
/// </summary>
public interface ISWifeActionGizmo {
#region Properties

  bool CanShowGizmos{ get; set; }
#endregion
}
