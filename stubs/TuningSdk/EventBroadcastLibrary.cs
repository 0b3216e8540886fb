// Stand-in for the tuning SDK's event broadcast library: raises the simulated machine's sleep and
// wake to its listeners.
using System;
using TuningSdk;

namespace Intel.Overclocking.SDK.Event
{
    public interface IEventBroadcastLibrary
    {
        event Action XtuGoingToSleep;
        event Action XtuWakeFromSleep;
        bool Initialize();
    }

    public class EventBroadcastLibrary : IEventBroadcastLibrary
    {
        public static EventBroadcastLibrary Instance { get; } = new EventBroadcastLibrary();

        public event Action XtuGoingToSleep;
        public event Action XtuWakeFromSleep;

        /// <summary>The broadcasts come from the SDK's service, so they are found only while it runs.</summary>
        public bool Initialize() => SimulatedMachine.Current.ServiceRunning;

        internal void Raise(bool sleep) => (sleep ? XtuGoingToSleep : XtuWakeFromSleep)?.Invoke();
    }
}
