/*
 * Checks that Logger's three send methods reach an EventListener as events whose first payload is
 * the text and whose level matches the method.
 */
using System.Collections.Concurrent;
using System.Diagnostics.Tracing;
using System.Linq;
using OverclockingXtuSdkWrapper;
using Xunit;

namespace OverclockingTests
{
    public class LoggerTests
    {
        /// <summary>
        /// Enables only the wrapper's EventSource, chosen by name, at Verbose so that every level
        /// is recorded.
        /// </summary>
        private class Listener : EventListener
        {
            public readonly ConcurrentQueue<EventWrittenEventArgs> Events = new ConcurrentQueue<EventWrittenEventArgs>();

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "ETW_OCPlugin_XTU_Wrapper") EnableEvents(source, EventLevel.Verbose);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e) => Events.Enqueue(e);
        }

        [Fact]
        public void W9_LoggerEventsReachAListenerWithTheirLevel()
        {
            using var listener = new Listener();
            var logger = new Logger();
            logger.SendInfo("info text");
            logger.SendWarn("warn text");
            logger.SendError("error text");
            // EventSourceMessage events carry the source's own diagnostics rather than Logger
            // output, so they are dropped before comparing.
            Assert.Equal(new[] { ("info text", EventLevel.Informational), ("warn text", EventLevel.Warning), ("error text", EventLevel.Error) },
                listener.Events.Where(e => e.EventName != "EventSourceMessage").Select(e => ((string)e.Payload[0], e.Level)).ToArray());
        }
    }
}
