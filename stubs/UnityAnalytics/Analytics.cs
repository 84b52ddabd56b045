// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are kept in Analytics.Events and printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Every custom event sent, in order.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, data));
            Debug.Log("Analytics event " + customEventName + " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}
