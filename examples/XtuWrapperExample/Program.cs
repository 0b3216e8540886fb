// Does a COM host's part: drives OverclockingComInterface on the simulated machine of the tuning-SDK
// stand-in. An argument names a JSON file with that machine's state.
using System;
using System.Threading;
using OverclockingXtuSdkWrapper;
using OverclockingXtuSdkWrapper.Enum;
using TuningSdk;

// Runs before any wrapper call, so every result below comes from the machine state in that file.
// Without an argument, SimulatedMachine.Current is used as it stands.
if (args.Length > 0) SimulatedMachine.Load(args[0]);
var wrapper = new OverclockingComInterface();
// Receives the wrapper's callbacks for the benchmark and for the sleep and awake events below.
var host = new Host();

Console.WriteLine($"InitializeSDK: {wrapper.InitializeSDK()}");
Console.WriteLine($"InitializeBenchmarkSDK: {wrapper.InitializeBenchmarkSDK()}");
Console.WriteLine($"IsISOSupported: {wrapper.IsISOSupported()}");
Console.WriteLine($"GetSystemCompatibilityFlags: {wrapper.GetSystemCompatibilityFlags()}");
Console.WriteLine($"PlatformCompatibilityCheck: {wrapper.PlatformCompatibilityCheck()}");
Console.WriteLine($"GetListPlatformCompatibilityIssues: [{string.Join(", ", wrapper.GetListPlatformCompatibilityIssues())}]");
Console.WriteLine($"IsOverclockSupported: {wrapper.IsOverclockSupported()}");
Console.WriteLine($"IsSystemUnlocked: {wrapper.IsSystemUnlocked()}");
Console.WriteLine($"IsTurboBoostTechnologyEnabled: {wrapper.IsTurboBoostTechnologyEnabled()}");
Console.WriteLine($"NumAllowedOCTurboBins: {wrapper.NumAllowedOCTurboBins()}");

// Status is read after enabling and again after disabling, so the two states can be compared
// through all three status calls.
Console.WriteLine($"EnableISO: {wrapper.EnableISO()}");
Console.WriteLine($"GetISOStatus: {wrapper.GetISOStatus()}, IsIsoOn: {wrapper.IsIsoOn()}, IsIsoOff: {wrapper.IsIsoOff()}");
Console.WriteLine($"DisableISO: {wrapper.DisableISO()}");
Console.WriteLine($"GetISOStatus: {wrapper.GetISOStatus()}, IsIsoOn: {wrapper.IsIsoOn()}, IsIsoOff: {wrapper.IsIsoOff()}");

Console.WriteLine($"StartMonitoring: {wrapper.StartMonitoring()}, MonitorIsRunning: {wrapper.MonitorIsRunning()}");
// One out variable serves every reading. In each interpolated string the call runs before {code}
// is read, because the parts are evaluated left to right.
int code;
Console.WriteLine($"GetMaxPCoreFreq: {wrapper.GetMaxPCoreFreq(out code)} (code {code})");
Console.WriteLine($"GetMaxECoreFreq: {wrapper.GetMaxECoreFreq(out code)} (code {code})");
Console.WriteLine($"GetPackageTemp: {wrapper.GetPackageTemp(out code)} (code {code})");
Console.WriteLine($"GetPackageTDP: {wrapper.GetPackageTDP(out code)} (code {code})");
Console.WriteLine($"GetCPUUtilization: {wrapper.GetCPUUtilization(out code)} (code {code})");
Console.WriteLine($"StopMonitoring: {wrapper.StopMonitoring()}, MonitorIsRunning: {wrapper.MonitorIsRunning()}");

Console.WriteLine($"GetInstalledIpfVersion: '{wrapper.GetInstalledIpfVersion(out code)}' (code {code})");
Console.WriteLine($"GetXTUVersion: '{wrapper.GetXTUVersion(out code)}' (code {code})");
Console.WriteLine($"GetBiosUPVEnabled: {wrapper.GetBiosUPVEnabled(out code)} (code {code})");
Console.WriteLine($"GetHWSKU: '{wrapper.GetHWSKU(out code)}' (code {code})");

Console.WriteLine($"RegisterToXTUBenchmarkEvents: {wrapper.RegisterToXTUBenchmarkEvents()}");
Console.WriteLine($"RegisterToXTUBenchmarkCOMEvents: {wrapper.RegisterToXTUBenchmarkCOMEvents(host, EventType.Benchmark_Run)}");
wrapper.RunBenchmark();
// The score reaches Host by callback, not as RunBenchmark's return value. Waiting up to 10 seconds
// on BenchmarkDone holds the program until then, and a timeout prints a note instead of hanging.
if (!host.BenchmarkDone.Wait(TimeSpan.FromSeconds(10))) Console.WriteLine("No benchmark result");
Console.WriteLine($"UnRegisterFromXTUBenchmarkCOMEvents: {wrapper.UnRegisterFromXTUBenchmarkCOMEvents()}");
wrapper.UnRegisterFromXTUBenchmarkEvent();

Console.WriteLine($"RegisterToXTUEventBroadcast: {wrapper.RegisterToXTUEventBroadcast()}");
// The sleep, wake and trigger calls below come after this registration, so any notification they
// raise can reach Host.
Console.WriteLine($"RegisterToXTUCOMEvents: {wrapper.RegisterToXTUCOMEvents(host)}");
SimulatedMachine.Current.Sleep();
SimulatedMachine.Current.Wake();
wrapper.TriggerXTUComEvent(true);
wrapper.TriggerXTUComEvent(false);

class Host : IOverclockingCOMEventHandler
{
    /// <summary>
    /// ManualResetEventSlim stays set once set, so a result that arrives before Wait is reached is
    /// still seen.
    /// </summary>
    public readonly ManualResetEventSlim BenchmarkDone = new ManualResetEventSlim();

    public void OnComXtuSleep() => Console.WriteLine("Event: OnComXtuSleep");

    public void OnComXtuAwake() => Console.WriteLine("Event: OnComXtuAwake");

    public void OnBenchmarkRunEvent(decimal score, int BenchmarkStatus)
    {
        Console.WriteLine($"Event: OnBenchmarkRunEvent score {score}, status {BenchmarkStatus}");
        // Set only after printing, so the score line appears before the main flow goes on to
        // unregister.
        BenchmarkDone.Set();
    }
}
