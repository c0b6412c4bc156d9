/*
 * Stand-in for the telemetry client (TeleCollector): it keeps the events it is given for the
 * session and sends nothing.
 */
using System;
using System.Collections.Generic;

namespace TeleCollector
{
    public class Collector
    {
        private readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public Collector(Guid sessionId, Uri endpoint, string applicationName)
        {
            SessionId = sessionId;
        }

        public Guid SessionId { get; private set; }

        public void ReportEvent(string name, Dictionary<string, string> values)
        {
            lock (events)
            {
                events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, values));
            }
        }

        /// <summary>
        /// Ends the session; with nothing to send, the wait is not needed.
        /// </summary>
        public void CloseSession(int millisecondsTimeout)
        {
            lock (events)
            {
                events.Clear();
            }
        }
    }
}
