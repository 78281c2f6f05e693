// Stand-in for Wwise's enums AkCurveInterpolation and AkActionOnEventType: only the members src
// uses. The stand-in engine only logs them.
public enum AkCurveInterpolation
{
    AkCurveInterpolation_Exp1,
    AkCurveInterpolation_Exp3
}

public enum AkActionOnEventType
{
    AkActionOnEventType_Stop
}
