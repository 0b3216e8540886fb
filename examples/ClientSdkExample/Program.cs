// Calls each OverclockingApi method against the running overclocking service (see README) and
// prints what comes back, with a few events of each kind.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Overclocking.Plugin.ClientSDK.v1;

// Only warnings and errors reach the console, so routine log lines do not mix with the printed
// results.
using var loggerFactory = LoggerFactory.Create(builder => builder.AddConsole().SetMinimumLevel(LogLevel.Warning));
// Using declarations dispose at the end of the program in reverse order, so the channel goes
// before the logger factory it was created with.
using var channel = OverclockingApi.CreateSdkChannel(loggerFactory);
var api = new OverclockingApi(channel);
// Guards against a null list, which string.Join would reject with an exception; a null list prints
// as none.
string Join<T>(IEnumerable<T> items) => items == null ? "none" : string.Join(", ", items);
// One abort handler serves all three registrations below. It only reports, and nothing registers
// again.
void Aborted(string reason, int code) => Console.WriteLine($"Event stream aborted: {reason} ({code})");

Console.WriteLine($"Echo: {await api.GetEchoAsync("hello")}");
var platform = await api.GetPlatformCompatibilityAsync();
Console.WriteLine($"Platform: supported {platform.IsISOSupportedSystem}, processor '{platform.ProcessorName}', IPF '{platform.IPFVersion}', " +
    $"XTU '{platform.XTUVersion}', UPV {platform.IsUPVEnabled}, flags [{Join(platform.CompatibilityFlags)}]");

var on = await api.TurnOnAutoOverclockingAsync();
Console.WriteLine($"Turn on: success {on.IsCurrentOCOperationSuccess}, init {on.IsInitSuccess}, ISO {on.ISOResult}, flags [{Join(on.SystemCompatibilityFlags)}]");

// Each reading is printed beside its own return code.
await api.RegisterAutoOverclockingEventAsync(page => Console.WriteLine(
    $"Page data: ISO on {page.IsIsoOn}, P-core {page.PCoreFreq.MonitorValue} ({page.PCoreFreq.ReturnCode}), E-core {page.ECoreFreq.MonitorValue} ({page.ECoreFreq.ReturnCode}), " +
    $"temp {page.PackageTemp.MonitorValue} ({page.PackageTemp.ReturnCode}), TDP {page.PackageTDP.MonitorValue} ({page.PackageTDP.ReturnCode}), " +
    $"CPU {page.CpuUtilization.MonitorValue} ({page.CpuUtilization.ReturnCode}), polling {page.PollingStatus}, errors [{Join(page.MonitoringLibErrorCodelist)}]"), Aborted);
await api.RegisterBenchmarkingEventAsync(result => Console.WriteLine($"Benchmark: score {result.score} at {result.LastRun}"), Aborted);
await api.RegisterXtuSvcMonitoringEventAsync(isOn => Console.WriteLine($"Tuning service on: {isOn}"), Aborted);

Console.WriteLine($"Suspend: {await api.SuspendResumeXTUAsync(true)}");
Console.WriteLine($"Resume: {await api.SuspendResumeXTUAsync(false)}");
// Keeps the three event registrations open for 3.5 seconds so that some events can arrive before
// they are removed.
await Task.Delay(3500);
await api.UnregisterAutoOverclockingEventAsync();
await api.UnregisterBenchmarkingEventAsync();
await api.UnregisterXtuSvcMonitoringEventAsync();

var off = await api.TurnOffOverclockingAsync();
Console.WriteLine($"Turn off: success {off.IsCurrentOCOperationSuccess}, init {off.IsInitSuccess}, ISO {off.ISOResult}");
Console.WriteLine($"Add setting: {await api.AddUpdateSettingAsync("ISOAlwaysON", 1)}");
// Both reads pass -1 as the default, so a stored name and a name never stored can be compared side
// by side.
Console.WriteLine($"Setting ISOAlwaysON: {await api.GetSettingValueAsync("ISOAlwaysON", -1)}");
Console.WriteLine($"Setting never stored: {await api.GetSettingValueAsync("NeverStored", -1)}");
