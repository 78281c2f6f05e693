// Stand-in for UnityEngine.Analytics.Analytics: keeps each custom event and logs it in one line;
// nothing is sent.
// Host-facing member (not Unity's):
//   Analytics.SentEvents   every event, in order: name and a copy of its parameters (empty if none);
//                          Host.Reset clears it
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        static Analytics()
        {
            Host.Resetting += () => SentEvents.Clear();
        }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = eventData == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(eventData);
            SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));

            StringBuilder line = new StringBuilder("Analytics.CustomEvent " + customEventName + " {");
            bool first = true;
            foreach (KeyValuePair<string, object> pair in data)
            {
                line.Append(first ? "" : ", ").Append(pair.Key).Append(": ").Append(pair.Value);
                first = false;
            }
            line.Append("}");
            Debug.Log(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
