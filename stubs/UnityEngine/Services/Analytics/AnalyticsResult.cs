// Stand-in for UnityEngine.Analytics.AnalyticsResult: the stand-in always answers Ok.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0
    }
}
