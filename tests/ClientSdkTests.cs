/*
 * Drives the client SDK end to end. Each test gets a fresh SimulatedMachine as the static Current
 * and a PluginService listening on its own pipe, and talks to that service through an
 * SdkClientChannel wrapped in OverclockingApi. A test sets machine state, calls an API method, and
 * asserts on the converted result or on the machine itself. Pushed data and abort notices from
 * event registrations go into the shared _events queue. NextEvent drains that queue with a
 * timeout, so a missing event gives null instead of hanging the test.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Threading.Tasks;
using Intel.IntelConnect.IPC.CommonTypes;
using Intel.IntelConnect.IPC.Sdk.v1;
using IronCity.Common;
using Microsoft.Extensions.Logging.Abstractions;
using Overclocking.Plugin.ClientSDK.v1;
using Overclocking.Plugin.ClientSDK.v1.Enums;
using Overclocking.Plugin.Contract.DataObjects;
using OverclockingService;
using TuningSdk;
using Xunit;

namespace OverclockingTests
{
    public class ClientSdkTests : IAsyncLifetime
    {
        /// <summary>
        /// The GUID suffix gives each test's service its own pipe name, so each test's client
        /// reaches only the service that test started.
        /// </summary>
        private readonly string _pipeName = "oc-test-" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// xUnit builds a new instance for each test, so this initializer replaces the static
        /// Current that every stub library call reads. This holds up only because the
        /// assembly-level CollectionBehavior attribute in XtuWrapperTests.cs turns off parallel
        /// test runs.
        /// </summary>
        private readonly SimulatedMachine _machine = SimulatedMachine.Current = new SimulatedMachine();
        /// <summary>
        /// Holds, in arrival order, everything the callbacks report: pushed data objects as well as
        /// the (reason, code) tuples from Aborted.
        /// </summary>
        private readonly BlockingCollection<object> _events = new BlockingCollection<object>();
        private PluginService _service;
        private ISDKClientChannel _channel;
        private OverclockingApi _api;

        /// <summary>
        /// Starts the service before creating the channel, so the pipe server exists by the time
        /// the client connects.
        /// </summary>
        public Task InitializeAsync()
        {
            _service = new PluginService(_pipeName);
            _service.Start();
            _channel = new SdkClientChannel(NullLoggerFactory.Instance, _pipeName);
            _api = new OverclockingApi(_channel);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the client channel before stopping the service, the reverse of the setup order.
        /// </summary>
        public async Task DisposeAsync()
        {
            _channel.Dispose();
            await _service.StopAsync();
        }

        /// <summary>
        /// Waits up to the given time for the next callback item. Null means nothing arrived, which
        /// several tests assert to show that a stream stopped.
        /// </summary>
        private object NextEvent(int milliseconds = 5000) => _events.TryTake(out var e, milliseconds) ? e : null;

        /// <summary>
        /// Records an abort as a (reason, code) tuple so that tests can compare it whole with
        /// Assert.Equal.
        /// </summary>
        private void Aborted(string reason, int code) => _events.Add((reason, code));

        [Fact]
        public async Task C1_ConnectsToTheServiceAndEchoes()
        {
            // Uses the fixed OverclockingApi.PipeName rather than the per-test pipe, so that
            // CreateSdkChannel is checked against the well-known name. The test starts and stops
            // its own service on that name.
            var service = new PluginService(OverclockingApi.PipeName);
            service.Start();
            using (var channel = OverclockingApi.CreateSdkChannel(NullLoggerFactory.Instance))
                Assert.Equal("ping", await new OverclockingApi(channel).GetEchoAsync("ping"));
            await service.StopAsync();
        }

        [Fact]
        public async Task C2_ReadsThePlatformEligibility()
        {
            // SERVICE_NOT_RUNNING is not among these two bits, so the stub's service keeps
            // running. The assertion below expects the two bits back as a list of SDK enum values
            // in the order of their bit values.
            _machine.CompatibilityFlags = SystemCompatibility.VBS_ENABLED | SystemCompatibility.HARDWARE_OC_LOCKED;
            _machine.IpfVersion = "2.1";
            var eligibility = await _api.GetPlatformCompatibilityAsync();
            Assert.True(eligibility.IsISOSupportedSystem);
            // ProcessorName and HWSKU are both expected to equal the brand string, IPFVersion the
            // machine's IpfVersion and XTUVersion its ProviderVersion. IsUPVEnabled is false
            // because UnderVoltProtectionEnabled defaults to false.
            Assert.Equal(("Simulated Core i9 K", "Simulated Core i9 K", "2.1", "7.0.0", false),
                (eligibility.ProcessorName, eligibility.HWSKU, eligibility.IPFVersion, eligibility.XTUVersion, eligibility.IsUPVEnabled));
            Assert.Equal(new[] { SystemCompatibilityFlags.VBS_ENABLED, SystemCompatibilityFlags.HARDWARE_OC_LOCKED }, eligibility.CompatibilityFlags);
        }

        [Fact]
        public async Task C3_TurnsAutomaticOverclockingOn()
        {
            // A fresh machine has the speed optimizer supported and off, so the stub switches it
            // on and reports SUCCESS.
            var result = await _api.TurnOnAutoOverclockingAsync();
            Assert.True(result.IsCurrentOCOperationSuccess && result.IsInitSuccess);
            Assert.Equal(IsoState.ISO_SUCCESS, result.ISOResult);
            // With no compatibility bits set, the flags come back as a one-item list holding
            // SYSTEM_OK, not as an empty list.
            Assert.Equal(new[] { SystemCompatibilityFlags.SYSTEM_OK }, result.SystemCompatibilityFlags);
            Assert.True(_machine.SpeedOptimizerOn);
            // The second request finds the optimizer already on. The stub answers
            // ALREADY_OPTIMIZED, which the API reports as an operation that did not succeed.
            result = await _api.TurnOnAutoOverclockingAsync();
            Assert.False(result.IsCurrentOCOperationSuccess);
            Assert.Equal(IsoState.ISO_ALREADY_OPTIMIZED, result.ISOResult);
        }

        [Fact]
        public async Task C4_TurnsOverclockingOffAndKeepsANullIsoResultWhenInitFails()
        {
            // Starting from on lets the off request actually change state and give ISO_SUCCESS.
            _machine.SpeedOptimizerOn = true;
            var result = await _api.TurnOffOverclockingAsync();
            Assert.Equal(IsoState.ISO_SUCCESS, result.ISOResult);
            Assert.False(_machine.SpeedOptimizerOn);

            // SERVICE_NOT_RUNNING makes the stub's Initialize return false, so initialization
            // fails and the ISO result stays null instead of carrying a code.
            _machine.CompatibilityFlags = SystemCompatibility.SERVICE_NOT_RUNNING;
            result = await _api.TurnOffOverclockingAsync();
            Assert.False(result.IsInitSuccess || result.IsCurrentOCOperationSuccess);
            Assert.Null(result.ISOResult);
        }

        [Fact]
        public async Task C5_SendsLiveDataUntilUnregistered()
        {
            _machine.SpeedOptimizerOn = true;
            // Without this reading the stub reports it not ready. The page therefore shows a null
            // CpuUtilization with Monitor_Not_Ready_Each_Monitor, while the other readings still
            // arrive.
            _machine.MonitorValues.Remove(0x3F0);
            // Passing _events.Add as the data callback puts each pushed page in the same queue as
            // any abort tuple.
            await _api.RegisterAutoOverclockingEventAsync(_events.Add, Aborted);
            var page = Assert.IsType<Overclocking.Plugin.ClientSDK.v1.DataObjects.AutoOCPageData>(NextEvent());
            Assert.True(page.IsIsoOn && page.IsInitSuccess);
            Assert.Equal((5200m, MonitorAvailabilityReturnCode.Monitor_Ready_Get_Monitor_Success), (page.PCoreFreq.MonitorValue.Value, page.PCoreFreq.ReturnCode));
            Assert.Equal(62m, page.PackageTemp.MonitorValue);
            Assert.Equal(125m, page.PackageTDP.MonitorValue);
            Assert.Equal((null, MonitorAvailabilityReturnCode.Monitor_Not_Ready_Each_Monitor), (page.CpuUtilization.MonitorValue, page.CpuUtilization.ReturnCode));
            Assert.Equal(PollingReturnCode.Polling_ON, page.PollingStatus);
            Assert.Empty(page.MonitoringLibErrorCodelist);

            await _api.UnregisterAutoOverclockingEventAsync();
            // Drops at most one page that may already have been on its way when the unregistration
            // completed, so the check below sees only later pages.
            _events.TryTake(out _, 100);
            Assert.Null(NextEvent(1500));
        }

        [Fact]
        public async Task AbortCallbackGetsTheReasonAndCodeWhenTheServiceEndsTheStream()
        {
            // The data callback discards pages, so only the abort tuple reaches the queue.
            await _api.RegisterAutoOverclockingEventAsync(_ => { }, Aborted);
            // Stopping the per-test service while a stream is registered must make the client call
            // the abort callback with the service's reason and code 1.
            await _service.StopAsync();
            Assert.Equal(("The overclocking service stopped", 1), NextEvent());
        }

        [Fact]
        public async Task C6_SendsTheBenchmarkResult()
        {
            // A fractional score checks that the decimal value comes through the service
            // unchanged.
            _machine.BenchmarkScore = 777.5m;
            await _api.RegisterBenchmarkingEventAsync(_events.Add, Aborted);
            var result = Assert.IsType<Overclocking.Plugin.ClientSDK.v1.DataObjects.OCBenchmarkData>(NextEvent());
            Assert.Equal(777.5m, result.score);
            // LastRun must be a time from the last minute, which a default DateTime would fail.
            Assert.InRange(DateTime.Now - result.LastRun, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            await _api.UnregisterBenchmarkingEventAsync();
        }

        [Fact]
        public async Task C7_SendsTuningServiceOnAndOffUntilUnregistered()
        {
            // Each bool is boxed into the queue, so Assert.Equal(false, ...) compares the tuning
            // service's off report (false) and on report (true).
            await _api.RegisterXtuSvcMonitoringEventAsync(isOn => _events.Add(isOn), Aborted);
            // Sleep raises the stub's going-to-sleep broadcast, which reaches the callback as
            // false; Wake then gives true.
            _machine.Sleep();
            Assert.Equal(false, NextEvent());
            _machine.Wake();
            Assert.Equal(true, NextEvent());
            await _api.UnregisterXtuSvcMonitoringEventAsync();
            // The machine is awake at this point, so Sleep does raise the broadcast. Because the
            // callback is unregistered, nothing may reach the queue.
            _machine.Sleep();
            Assert.Null(NextEvent(300));
        }

        [Fact]
        public async Task C8_SuspendsAndResumesTheTuningService()
        {
            await _api.RegisterXtuSvcMonitoringEventAsync(isOn => _events.Add(isOn), Aborted);
            // Suspending is expected to give the same off report (false) as a machine sleep, and
            // resuming gives on (true).
            Assert.True(await _api.SuspendResumeXTUAsync(true));
            Assert.Equal(false, NextEvent());
            Assert.True(await _api.SuspendResumeXTUAsync(false));
            Assert.Equal(true, NextEvent());
        }

        [Fact]
        public async Task C9_StoresSettingsAndGivesTheDefaultForOneNeverStored()
        {
            // A stored value reads back whatever default is passed. A name that was never stored
            // returns the caller's default, here 42.
            Assert.True(await _api.AddUpdateSettingAsync("ISOAlwaysON", 1));
            Assert.Equal(1, await _api.GetSettingValueAsync("ISOAlwaysON", -1));
            Assert.Equal(42, await _api.GetSettingValueAsync("NeverStored", 42));
        }

        [Fact]
        public async Task ReplyWithNoBodyGivesTheDefaults()
        {
            // This pipe is served by a hand-made server instead of PluginService, so every reply
            // can be forced to carry no body.
            string pipeName = _pipeName + "-empty";
            var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            _ = Task.Run(async () =>
            {
                await server.WaitForConnectionAsync();
                var frames = new FramePipe(server);
                Frame request;
                // Sends each request frame back as a Reply with a null Body, keeping its other
                // fields through the record copy. The loop ends when ReadAsync returns null.
                while ((request = await frames.ReadAsync()) != null)
                    await frames.SendAsync(request with { Kind = Frame.Reply, Body = null });
            });
            using var channel = new SdkClientChannel(NullLoggerFactory.Instance, pipeName);
            var api = new OverclockingApi(channel);

            // With no body to read, each call falls back to a default: false, null flags, a null
            // ISO result, false for suspend, and 9, the default passed for the setting.
            var eligibility = await api.GetPlatformCompatibilityAsync();
            Assert.False(eligibility.IsISOSupportedSystem);
            Assert.Null(eligibility.CompatibilityFlags);
            Assert.Null((await api.TurnOnAutoOverclockingAsync()).ISOResult);
            Assert.False(await api.SuspendResumeXTUAsync(true));
            Assert.Equal(9, await api.GetSettingValueAsync("x", 9));
            server.Dispose();
        }

        [Fact]
        public void UnknownCodesBecomeUndefined()
        {
            // Codes outside each enum's defined values convert to Undefined: ISO result 42 here,
            // and monitor code 7 and polling status 99 below.
            Assert.Equal(IsoState.Undefined, new AutoOverclockingResult { ISOResult = 42 }.ToAutoOCResult().ISOResult);
            // Each code in the error list converts on its own, so 1 becomes a named value while 99
            // becomes Undefined in the same list.
            var page = new AutoOverclockingPageData { PCoreMonitorAvailabilityReturnCode = 7, PollingStatus = 99, MonitoringLibErrorCodelist = new() { 1, 99 } }.ToAutoOCPageData();
            Assert.Equal(MonitorAvailabilityReturnCode.Undefined, page.PCoreFreq.ReturnCode);
            Assert.Equal(PollingReturnCode.Undefined, page.PollingStatus);
            Assert.Equal(new[] { MonitoringLibErrorCode.Unknown_Failure_Monitoring_Plugin, MonitoringLibErrorCode.Undefined }, page.MonitoringLibErrorCodelist);
        }
    }
}
