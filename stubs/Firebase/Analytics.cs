// Stand-in for Firebase Analytics (Firebase.Analytics): logged events are kept in FirebaseAnalytics.Events and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        public Parameter(string parameterName, long parameterValue) : this(parameterName, (object)parameterValue) { }
        public Parameter(string parameterName, double parameterValue) : this(parameterName, (object)parameterValue) { }
        public Parameter(string parameterName, string parameterValue) : this(parameterName, (object)parameterValue) { }

        private Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString() => Name + "=" + Value;
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every event logged, in order.</summary>
        public static readonly List<KeyValuePair<string, Parameter[]>> Events = new List<KeyValuePair<string, Parameter[]>>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Events are only kept in memory and logged here; real Firebase sends them on.
            Events.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            Debug.Log("Firebase event " + name + " " + string.Join(", ", parameters.Select(p => p.ToString())));
        }
    }
}
