// Stand-in for the overclocking service host: answers OverclockingApi's requests on a named pipe by
// driving OverclockingComInterface on the tuning-SDK stand-in, and publishes its events to the
// clients that registered for them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Intel.IntelConnect.IPC.CommonTypes;
using Intel.IntelConnect.IPC.CommonTypes.InternalMassages;
using Overclocking.Contract.Messages;
using Overclocking.Plugin.Contract.DataObjects;
using OverclockingXtuSdkWrapper;
using OverclockingXtuSdkWrapper.Enum;

namespace OverclockingService
{
    public class PluginService : IOverclockingCOMEventHandler
    {
        private const string Prefix = "Overclocking.Plugin.";
        private const string DataEvent = Prefix + "OverclockingDataEvent";
        private const string BenchmarkEvent = Prefix + "BenchmarkingEvent";
        private const string XtuSvcEvent = Prefix + "XtuServiceMonitoringEvent";

        private class Client
        {
            public NamedPipeServerStream Stream;
            public FramePipe Pipe;
            public readonly ConcurrentDictionary<string, bool> Events = new ConcurrentDictionary<string, bool>();
        }

        private readonly string _pipeName;
        private readonly OverclockingComInterface _wrapper = new OverclockingComInterface();
        private readonly ConcurrentDictionary<Client, bool> _clients = new ConcurrentDictionary<Client, bool>();
        private readonly ConcurrentDictionary<string, int> _settings = new ConcurrentDictionary<string, int>();
        private readonly CancellationTokenSource _stopping = new CancellationTokenSource();
        private Timer _poll;

        public PluginService(string pipeName)
        {
            _pipeName = pipeName;
            _wrapper.InitializeSDK();
            _wrapper.InitializeBenchmarkSDK();
            _wrapper.RegisterToXTUEventBroadcast();
            _wrapper.RegisterToXTUCOMEvents(this);
        }

        /// <summary>Listens on the pipe, and sends page data about each second to its subscribers.</summary>
        public void Start()
        {
            _ = AcceptAsync();
            _poll = new Timer(_ => PublishPageData(), null, 1000, 1000);
        }

        /// <summary>Tells each subscriber that its stream ended, then closes every connection.</summary>
        public async Task StopAsync()
        {
            _stopping.Cancel();
            _poll?.Dispose();
            foreach (var client in _clients.Keys)
            {
                foreach (var eventName in client.Events.Keys)
                    await SendQuietly(client, new Frame(Frame.Abort, eventName, 0, JsonSerializer.Serialize(new AbortMessage("The overclocking service stopped", 1))));
                client.Stream.Dispose();
            }
        }

        private async Task AcceptAsync()
        {
            while (!_stopping.IsCancellationRequested)
            {
                var stream = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                try
                {
                    await stream.WaitForConnectionAsync(_stopping.Token);
                }
                catch (OperationCanceledException)
                {
                    stream.Dispose();
                    return;
                }
                _ = ServeAsync(new Client { Stream = stream, Pipe = new FramePipe(stream) });
            }
        }

        private async Task ServeAsync(Client client)
        {
            _clients[client] = true;
            Frame frame;
            while ((frame = await client.Pipe.ReadAsync()) != null)
            {
                if (frame.Kind != Frame.Request) continue;
                string body = null;
                try
                {
                    object answer = Answer(client, frame.Name, frame.Body);
                    if (answer != null) body = JsonSerializer.Serialize(answer);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"{frame.Name} failed: {ex.Message}");
                }
                await SendQuietly(client, new Frame(Frame.Reply, frame.Name, frame.Id, body));
            }
            _clients.TryRemove(client, out _);
            foreach (var eventName in client.Events.Keys) Unsubscribe(client, eventName);
            client.Stream.Dispose();
        }

        /// <summary>The reply body for a request, or null for a reply with none.</summary>
        private object Answer(Client client, string name, string body)
        {
            switch (name.StartsWith(Prefix) ? name.Substring(Prefix.Length) : name)
            {
                case "Echo":
                    return new ResponseEchoMessage(Read<RequestEchoMessage>(body).message);
                case "GetPlatformCompatibility":
                    return new ResponseGetPlatformCompatibilityMessage(GetPlatformCompatibility());
                case "TurnOnAutoOverclocking":
                    return new ResponseTurnOnOverclockingMessage(ChangeSpeedOptimizer(on: true));
                case "TurnOffAutoOverclocking":
                    return new ResponseTurnOffAutoOverclockingMessage(ChangeSpeedOptimizer(on: false));
                case "RegisterEvent":
                    var registration = Read<EventRegistrationMessage>(body);
                    foreach (var eventName in registration.EventNames)
                    {
                        if (registration.Register) Subscribe(client, eventName);
                        else Unsubscribe(client, eventName);
                    }
                    return null;
                case "SuspendResumeXTU":
                    _wrapper.TriggerXTUComEvent(Read<RequestSuspendResumeXTUMessage>(body).ToSuspend);
                    return new ResponseSuspendResumeXTUMessage(true);
                case "AddUpdateSetting":
                    var setting = Read<RequestAddUpdateSettingMessage>(body);
                    _settings[setting.SettingName] = setting.SettingValue;
                    return new ResponseAddUpdateSettingMessage(true);
                case "GetSettingValue":
                    var wanted = Read<RequestGetSettingValueMessage>(body);
                    return new ResponseGetSettingValueMessage(_settings.TryGetValue(wanted.SettingName, out int value) ? value : wanted.DefaultValue);
                default:
                    return null;
            }
        }

        private static T Read<T>(string body) => JsonSerializer.Deserialize<T>(body);

        private PlatformCompatibility GetPlatformCompatibility()
        {
            var result = new PlatformCompatibility
            {
                IsSystemCompatible = _wrapper.IsISOSupported(),
                HWSKU = _wrapper.GetHWSKU(out _),
                IPFVersion = _wrapper.GetInstalledIpfVersion(out _),
                XTUVersion = _wrapper.GetXTUVersion(out _),
                List = CompatibilityFlags(),
            };
            bool upv = _wrapper.GetBiosUPVEnabled(out int upvCode);
            result.IsUPVEnabled = upvCode == 0 ? upv : null;
            return result;
        }

        private AutoOverclockingResult ChangeSpeedOptimizer(bool on)
        {
            bool init = _wrapper.InitializeSDK();
            int? isoResult = init ? (on ? _wrapper.EnableISO() : _wrapper.DisableISO()) : null;
            return new AutoOverclockingResult
            {
                IsInitSuccess = init,
                ISOResult = isoResult,
                IsCurrentOCOperationSuccess = isoResult == 0,
                SystemCompatibilityFlagsList = CompatibilityFlags(),
            };
        }

        /// <summary>The bits that are set, or SYSTEM_OK alone when none is.</summary>
        private List<IsoSystemCompatibilityFlags> CompatibilityFlags()
        {
            var flags = _wrapper.GetSystemCompatibilityFlags();
            var set = System.Enum.GetValues<IsoSystemCompatibilityFlags>().Where(f => f != IsoSystemCompatibilityFlags.SYSTEM_OK && flags.HasFlag(f)).ToList();
            return set.Count > 0 ? set : new List<IsoSystemCompatibilityFlags> { IsoSystemCompatibilityFlags.SYSTEM_OK };
        }

        private void Subscribe(Client client, string eventName)
        {
            client.Events[eventName] = true;
            if (eventName == DataEvent)
            {
                _wrapper.StartMonitoring();
            }
            else if (eventName == BenchmarkEvent)
            {
                _wrapper.RegisterToXTUBenchmarkEvents();
                _wrapper.RegisterToXTUBenchmarkCOMEvents(this, EventType.Benchmark_Run);
                _wrapper.RunBenchmark();
            }
        }

        private void Unsubscribe(Client client, string eventName)
        {
            client.Events.TryRemove(eventName, out _);
            if (eventName == DataEvent && !HasSubscribers(DataEvent)) _wrapper.StopMonitoring();
        }

        private bool HasSubscribers(string eventName) => _clients.Keys.Any(c => c.Events.ContainsKey(eventName));

        private void PublishPageData()
        {
            if (!HasSubscribers(DataEvent)) return;
            try
            {
                Publish(DataEvent, new OverclockingEventMessage(GetPageData()));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Page data failed: {ex.Message}");
            }
        }

        private AutoOverclockingPageData GetPageData()
        {
            // Codes of the client's MonitoringLibErrorCode and PollingReturnCode enums.
            var errors = new List<int>();
            bool isoOn = false;
            try { isoOn = _wrapper.IsIsoOn(); }
            catch (Exception) { errors.Add(3); }
            if (!_wrapper.MonitorIsRunning()) errors.Add(0);
            bool init = _wrapper.InitializeSDK();
            int p, e, t, w, u;
            return new AutoOverclockingPageData
            {
                IsIsoOn = isoOn,
                PCoreFreq = Reading(_wrapper.GetMaxPCoreFreq(out p), p), PCoreMonitorAvailabilityReturnCode = p,
                ECoreFreq = Reading(_wrapper.GetMaxECoreFreq(out e), e), ECoreMonitorAvailabilityReturnCode = e,
                PackageTemp = Reading(_wrapper.GetPackageTemp(out t), t), PackageTempMonitorAvailabilityReturnCode = t,
                PackageTDP = Reading(_wrapper.GetPackageTDP(out w), w), PackageTDPMonitorAvailabilityReturnCode = w,
                CpuUtilization = Reading(_wrapper.GetCPUUtilization(out u), u), CpuUtilMonitorAvailabilityReturnCode = u,
                IsInitSuccess = init,
                SystemCompatibilityFlagsList = CompatibilityFlags(),
                PollingStatus = !init ? 3 : isoOn ? 0 : 4,
                MonitoringLibErrorCodelist = errors,
            };
        }

        private static decimal? Reading(decimal value, int code) => code == 0 ? value : null;

        private void Publish(string eventName, object message)
        {
            var frame = new Frame(Frame.Event, eventName, 0, JsonSerializer.Serialize(message));
            foreach (var client in _clients.Keys.Where(c => c.Events.ContainsKey(eventName))) _ = SendQuietly(client, frame);
        }

        /// <summary>A client whose pipe broke is dropped by its own read loop, so a failed send is let go.</summary>
        private static async Task SendQuietly(Client client, Frame frame)
        {
            try { await client.Pipe.SendAsync(frame); }
            catch (Exception) { }
        }

        public void OnComXtuSleep() => Publish(XtuSvcEvent, new XtuServiceMonitoringEventMessage(false));

        public void OnComXtuAwake() => Publish(XtuSvcEvent, new XtuServiceMonitoringEventMessage(true));

        public void OnBenchmarkRunEvent(decimal score, int BenchmarkStatus) =>
            Publish(BenchmarkEvent, new BenchmarkEventMessage(new BenchmarkData { score = score, LastRun = DateTime.Now }));
    }
}
