// Stand-in for Photon's ExitGames.Client.Photon.OperationRequest, OperationResponse and EventData: the three messages on the wire.
namespace ExitGames.Client.Photon
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class OperationRequest
    {
        public byte OperationCode { get; set; }
        public Dictionary<byte, object> Parameters { get; set; }
    }

    public class OperationResponse
    {
        public byte OperationCode { get; set; }
        public short ReturnCode { get; set; }
        public string DebugMessage { get; set; }
        public Dictionary<byte, object> Parameters { get; set; }

        /// <summary> The parameter, or null when it is missing. </summary>
        public object this[byte parameterCode]
        {
            get { return Operations.Get(Parameters, parameterCode); }
        }

        public string ToStringFull()
        {
            return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}). Parameters: {3}", OperationCode, ReturnCode, DebugMessage, Operations.Format(Parameters));
        }
    }

    public class EventData
    {
        public byte Code { get; set; }
        public Dictionary<byte, object> Parameters { get; set; }

        /// <summary> The parameter, or null when it is missing. </summary>
        public object this[byte key]
        {
            get { return Operations.Get(Parameters, key); }
        }

        public string ToStringFull()
        {
            return string.Format("Event {0}: {1}", Code, Operations.Format(Parameters));
        }
    }

    internal static class Operations
    {
        internal static object Get(Dictionary<byte, object> parameters, byte key)
        {
            object value;
            return parameters != null && parameters.TryGetValue(key, out value) ? value : null;
        }

        /// <summary> Writes a value as text, collections item by item. </summary>
        internal static string Format(object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string)
            {
                return (string)value;
            }

            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var entries = new List<string>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    entries.Add(Format(entry.Key) + "=" + Format(entry.Value));
                }

                return "{" + string.Join(", ", entries) + "}";
            }

            var list = value as IEnumerable;
            if (list != null)
            {
                return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
            }

            return value.ToString();
        }
    }
}
