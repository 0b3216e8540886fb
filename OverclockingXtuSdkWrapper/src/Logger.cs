using System.Diagnostics.Tracing;

namespace OverclockingXtuSdkWrapper
{
    /// <summary>
    ///     Logger to capture events
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// The name and GUID identify this provider to ETW listeners, so changing either means
        /// trace sessions must be set up again with the new identity.
        /// </summary>
        [EventSource(
            Name = "ETW_OCPlugin_XTU_Wrapper",
            Guid = "{d2f50047-6e35-4c6d-a269-ce4eda5941bd}")]
        private class ETW_EventSource : EventSource
        {
            // Singleton instance.
            public static ETW_EventSource Log = new ETW_EventSource();

            public void Error(string message)
            {
                // Logs through the static singleton rather than the instance that called it, so
                // all events go out from one source object.
                Log.Write("Error", new EventSourceOptions { Opcode = EventOpcode.Info, Level = EventLevel.Error }, new { message });
            }

            public void Warn(string message)
            {
                Log.Write("Warn", new EventSourceOptions { Opcode = EventOpcode.Info, Level = EventLevel.Warning }, new { message });
            }

            public void Info(string message)
            {
                Log.Write("Info", new EventSourceOptions { Opcode = EventOpcode.Info, Level = EventLevel.Informational }, new { message });
            }
        }

        /// <summary>
        /// The static Log itself: a second source with the same GUID would keep listeners from
        /// enabling either.
        /// </summary>
        private ETW_EventSource eventSource = ETW_EventSource.Log;

        /// <summary>
        ///     Sends error messages
        /// </summary>
        /// <param name="message">message to be logged</param>
        public void SendError(string message)
        {
            eventSource.Error(message);
        }

        /// <summary>
        ///     Sends warning messages
        /// </summary>
        /// <param name="message">message to be logged</param>
        public void SendWarn(string message)
        {
            eventSource.Warn(message);
        }

        /// <summary>
        ///     Sends informative messages
        /// </summary>
        /// <param name="message">message to be logged</param>
        public void SendInfo(string message)
        {
            eventSource.Info(message);
        }
    }
}
