// Starts the overclocking service stand-in. Arguments, both optional: a pipe name (default
// OverclockingApi.PipeName) and a JSON file (*.json) with the simulated machine's state.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Overclocking.Plugin.ClientSDK.v1;
using OverclockingService;
using TuningSdk;

string machineFile = args.FirstOrDefault(a => a.EndsWith(".json"));
string pipeName = args.FirstOrDefault(a => !a.EndsWith(".json")) ?? OverclockingApi.PipeName;
if (machineFile != null) SimulatedMachine.Load(machineFile);

var service = new PluginService(pipeName);
service.Start();
Console.WriteLine($"Overclocking service stand-in listening on pipe '{pipeName}'; Ctrl+C stops it.");

var stop = new TaskCompletionSource();
using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.TrySetResult(); });
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.TrySetResult(); });
await stop.Task;
await service.StopAsync();
