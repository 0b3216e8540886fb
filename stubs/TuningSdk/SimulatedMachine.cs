// Stand-in for the tuning SDK's hardware: the one simulated machine whose state every stand-in
// library call reads and changes. Tests and hosts set Current, or load it from a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Intel.Overclocking.SDK.Event;
using IronCity.Common;

namespace TuningSdk
{
    public class SimulatedMachine
    {
        public static SimulatedMachine Current { get; set; } = new SimulatedMachine();

        public string BrandString { get; set; } = "Simulated Core i9 K";
        public string IpfVersion { get; set; } = "1.0.0";
        public string ProviderVersion { get; set; } = "7.0.0";
        public bool UnderVoltProtectionEnabled { get; set; }
        public bool SpeedOptimizerSupported { get; set; } = true;
        public bool SpeedOptimizerOn { get; set; }
        public bool OverclockSupported { get; set; } = true;
        public bool SystemUnlocked { get; set; } = true;
        public bool TurboBoostEnabled { get; set; } = true;
        public string AllowedTurboBins { get; set; } = "2";
        public SystemCompatibility CompatibilityFlags { get; set; } = SystemCompatibility.SYSTEM_OK;
        /// <summary>Monitor readings by monitor id; an id that is missing is not ready, and one whose value is null fails to read.</summary>
        public Dictionary<uint, decimal?> MonitorValues { get; set; } = new Dictionary<uint, decimal?>
        {
            [0x3F2] = 5200m, [0x3F3] = 3900m, [0xA1000001] = 62m, [0x3E8] = 125m, [0x3F0] = 35m,
        };
        public decimal BenchmarkScore { get; set; } = 24000m;
        public double BenchmarkSeconds { get; set; } = 1;
        public bool Asleep { get; private set; }

        /// <summary>The SDK's service runs unless the machine reports it stopped.</summary>
        public bool ServiceRunning => !CompatibilityFlags.HasFlag(SystemCompatibility.SERVICE_NOT_RUNNING);

        /// <summary>Makes the machine in a JSON file (property names as above) the current one.</summary>
        public static SimulatedMachine Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, Converters = { new JsonStringEnumConverter() } };
            return Current = JsonSerializer.Deserialize<SimulatedMachine>(File.ReadAllText(path), options);
        }

        public void Sleep()
        {
            if (Asleep) return;
            Asleep = true;
            EventBroadcastLibrary.Instance.Raise(sleep: true);
        }

        public void Wake()
        {
            if (!Asleep) return;
            Asleep = false;
            EventBroadcastLibrary.Instance.Raise(sleep: false);
        }
    }
}
