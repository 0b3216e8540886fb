/*
 * Tests OverclockingComInterface against the stub SDK. Each test gets a fresh SimulatedMachine as
 * the static Current and a new wrapper, changes the machine's state, and checks the wrapper's
 * return values and out codes. RecordingHandler captures the callbacks that the wrapper sends to a
 * COM client as strings in a blocking queue. The assembly attribute below stops xUnit from running
 * tests in parallel anywhere in the assembly. Both test classes need this because they replace the
 * same static machine.
 */
using System;
using System.Collections.Concurrent;
using IronCity.Common;
using OverclockingXtuSdkWrapper;
using OverclockingXtuSdkWrapper.Enum;
using TuningSdk;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OverclockingTests
{
    public class XtuWrapperTests
    {
        /// <summary>
        /// Replaces the static machine that every stub call reads, so state set by an earlier test
        /// does not carry over.
        /// </summary>
        private readonly SimulatedMachine _machine = SimulatedMachine.Current = new SimulatedMachine();
        private readonly OverclockingComInterface _wrapper = new OverclockingComInterface();

        /// <summary>
        /// Turns each COM callback into a string so tests can compare whole sequences. Next waits
        /// up to the timeout and gives null when nothing came.
        /// </summary>
        internal class RecordingHandler : IOverclockingCOMEventHandler
        {
            public readonly BlockingCollection<string> Events = new BlockingCollection<string>();
            public void OnComXtuSleep() => Events.Add("sleep");
            public void OnComXtuAwake() => Events.Add("awake");
            public void OnBenchmarkRunEvent(decimal score, int BenchmarkStatus) => Events.Add($"benchmark {score} {BenchmarkStatus}");
            public string Next(int milliseconds = 5000) => Events.TryTake(out var e, milliseconds) ? e : null;
        }

        [Fact]
        public void W1_InitializesTheTuningAndBenchmarkSdks()
        {
            Assert.True(_wrapper.InitializeSDK());
            Assert.True(_wrapper.InitializeBenchmarkSDK());
            // SERVICE_NOT_RUNNING makes the stub's ServiceRunning false, so the stub's Initialize
            // and with it InitializeSDK fail.
            _machine.CompatibilityFlags = SystemCompatibility.SERVICE_NOT_RUNNING;
            Assert.False(_wrapper.InitializeSDK());
        }

        [Fact]
        public void W2_TurnsTheSpeedOptimizerOnAndOff()
        {
            // The results are the stub's SPEED_OPTIMIZER_RESULT numbers: 0 SUCCESS, 1
            // ALREADY_OPTIMIZED, 5 NOT_OPTIMIZED, 6 ALREADY_OFF and 3 NOT_SUPPORTED. GetISOStatus
            // gives 1 while the optimizer is on and 5 while it is off.
            Assert.Equal(0, _wrapper.EnableISO());
            Assert.True(_wrapper.IsIsoOn());
            Assert.False(_wrapper.IsIsoOff());
            Assert.Equal(1, _wrapper.GetISOStatus());
            Assert.Equal(1, _wrapper.EnableISO());
            Assert.Equal(0, _wrapper.DisableISO());
            Assert.True(_wrapper.IsIsoOff());
            Assert.Equal(5, _wrapper.GetISOStatus());
            Assert.Equal(6, _wrapper.DisableISO());
            // The stub checks support first, so EnableISO gives 3 even though the optimizer is off
            // and could otherwise be turned on.
            _machine.SpeedOptimizerSupported = false;
            Assert.Equal(3, _wrapper.EnableISO());
        }

        [Fact]
        public void W3_ChecksThePlatformAndMapsSeveralFlagsAtOnce()
        {
            Assert.True(_wrapper.IsISOSupported());
            Assert.Equal(IsoSystemCompatibilityFlags.SYSTEM_OK, _wrapper.GetSystemCompatibilityFlags());
            Assert.True(_wrapper.PlatformCompatibilityCheck());
            Assert.Empty(_wrapper.GetListPlatformCompatibilityIssues());

            // The three bits must map bit for bit onto the wrapper's flags. The issue list comes
            // in ascending bit order because the stub walks Enum.GetValues, which is sorted by
            // value.
            _machine.CompatibilityFlags = SystemCompatibility.UCODE_UNPATCHED | SystemCompatibility.VBS_ENABLED | SystemCompatibility.IPF_REBOOT_REQUIRED;
            Assert.Equal(IsoSystemCompatibilityFlags.UCODE_UNPATCHED | IsoSystemCompatibilityFlags.VBS_ENABLED | IsoSystemCompatibilityFlags.IPF_REBOOT_REQUIRED,
                _wrapper.GetSystemCompatibilityFlags());
            Assert.False(_wrapper.PlatformCompatibilityCheck());
            Assert.Equal(new[] { "UCODE_UNPATCHED", "VBS_ENABLED", "IPF_REBOOT_REQUIRED" }, _wrapper.GetListPlatformCompatibilityIssues());
        }

        [Fact]
        public void W4_MonitorsTheFiveReadings()
        {
            Assert.True(_wrapper.StartMonitoring());
            Assert.True(_wrapper.MonitorIsRunning());
            int p, e, t, w, u;
            // The expected values are the fresh machine's default readings, each with out code 0
            // for success.
            Assert.Equal(new[] { 5200m, 3900m, 62m, 125m, 35m }, new[] { _wrapper.GetMaxPCoreFreq(out p), _wrapper.GetMaxECoreFreq(out e),
                _wrapper.GetPackageTemp(out t), _wrapper.GetPackageTDP(out w), _wrapper.GetCPUUtilization(out u) });
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { p, e, t, w, u });
            Assert.True(_wrapper.StopMonitoring());
            Assert.False(_wrapper.MonitorIsRunning());
        }

        [Fact]
        public void ReadingThatIsNotReadyGivesCodeOneAndOneThatFailsGivesCodeTwo()
        {
            // Without this id the stub reports the reading not ready, so the getter gives -1 and
            // code 1.
            _machine.MonitorValues.Remove(0xA1000001);
            _wrapper.StartMonitoring();
            Assert.Equal(-1, _wrapper.GetPackageTemp(out int code));
            Assert.Equal(1, code);
            // A null value passes the ready check but makes the stub's GetValue throw, which the
            // wrapper reports as -1 with code 2.
            _machine.MonitorValues[0x3F2] = null;
            Assert.Equal(-1, _wrapper.GetMaxPCoreFreq(out code));
            Assert.Equal(2, code);
            _wrapper.StopMonitoring();
            // Once monitoring is stopped the stub's MonitorIsReady throws, so even the TDP
            // reading, which still exists, fails with code 2.
            Assert.Equal(-1, _wrapper.GetPackageTDP(out code));
            Assert.Equal(2, code);
        }

        [Fact]
        public void W5_ReadsTheSystemInformation()
        {
            // Every getter should report out code 0; the strings are the fresh machine's defaults.
            _machine.UnderVoltProtectionEnabled = true;
            Assert.Equal("1.0.0", _wrapper.GetInstalledIpfVersion(out int ipf));
            Assert.Equal("7.0.0", _wrapper.GetXTUVersion(out int xtu));
            Assert.True(_wrapper.GetBiosUPVEnabled(out int upv));
            Assert.Equal("Simulated Core i9 K", _wrapper.GetHWSKU(out int sku));
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { ipf, xtu, upv, sku });
        }

        [Fact]
        public void GetterThatFailsGivesCodeOneAndAnEmptyString()
        {
            // A null provider version makes the stub throw, and the wrapper turns that into an
            // empty string and code 1.
            _machine.ProviderVersion = null;
            Assert.Equal(string.Empty, _wrapper.GetXTUVersion(out int code));
            Assert.Equal(1, code);
        }

        [Fact]
        public void W6_ReadsTheProcessorCapabilities()
        {
            _machine.TurboBoostEnabled = false;
            Assert.True(_wrapper.IsOverclockSupported());
            Assert.True(_wrapper.IsSystemUnlocked());
            Assert.False(_wrapper.IsTurboBoostTechnologyEnabled());
            // The stub gives the bin count as a string, so the wrapper must parse it: "2" gives 2,
            // and the non-numeric "two" gives -1.
            Assert.Equal(2, _wrapper.NumAllowedOCTurboBins());
            _machine.AllowedTurboBins = "two";
            Assert.Equal(-1, _wrapper.NumAllowedOCTurboBins());
        }

        [Fact]
        public void W7_SendsSleepAndWakeToTheComClient()
        {
            var handler = new RecordingHandler();
            // Registers with the SDK broadcast and then with the COM handler before any sleep or
            // wake, so the first broadcast already has a listener.
            Assert.True(_wrapper.RegisterToXTUEventBroadcast());
            Assert.True(_wrapper.RegisterToXTUCOMEvents(handler));
            _machine.Sleep();
            _machine.Wake();
            _wrapper.TriggerXTUComEvent(true);
            // The queue is read with ToArray at once, with no wait, so each callback must have run
            // before the call that caused it returned.
            Assert.Equal(new[] { "sleep", "awake", "sleep" }, handler.Events.ToArray());
        }

        [Fact]
        public void W8_BenchmarkResultReachesTheComClientOncePerRegistration()
        {
            var handler = new RecordingHandler();
            _machine.BenchmarkScore = 1234.5m;
            _machine.BenchmarkSeconds = 0;
            _wrapper.InitializeBenchmarkSDK();
            Assert.True(_wrapper.RegisterToXTUBenchmarkEvents());
            // The handler is registered for Benchmark_Run, and the result reaches it as the score
            // followed by status 0.
            Assert.True(_wrapper.RegisterToXTUBenchmarkCOMEvents(handler, EventType.Benchmark_Run));
            _wrapper.RunBenchmark();
            Assert.Equal("benchmark 1234.5 0", handler.Next());

            // A second run without a new COM registration must send nothing within 500 ms, since
            // each registration gets one result.
            _wrapper.RunBenchmark();
            Assert.Null(handler.Next(500));
            Assert.True(_wrapper.UnRegisterFromXTUBenchmarkCOMEvents());
            _wrapper.UnRegisterFromXTUBenchmarkEvent();
        }
    }
}
