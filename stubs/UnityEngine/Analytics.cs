// Stand-in for UnityEngine.Analytics (the engine's analytics service): custom events are logged
// and recorded ("analytics"), and nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            EngineHost.Record("analytics", customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
