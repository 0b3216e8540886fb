// Stand-in for the tuning SDK's overclocking library: tuning, system information and monitoring,
// each worked out from SimulatedMachine.Current.
using System;
using System.Collections.Generic;
using System.Linq;
using IntelOverclockingSDK.Common.Constants;
using IronCity.Common;
using TuningSdk;

namespace Intel.Overclocking.SDK
{
    public interface IIntelOverclockingLibrary
    {
        TuningLib TuningLib { get; }
        SystemInfoLib SystemInfoLib { get; }
        MonitoringLib MonitoringLib { get; }
        bool Initialize();
        bool PlatformCompatibilityCheck();
    }

    public class IntelOverclockingLibrary : IIntelOverclockingLibrary
    {
        public TuningLib TuningLib { get; } = new TuningLib();
        public SystemInfoLib SystemInfoLib { get; } = new SystemInfoLib();
        public MonitoringLib MonitoringLib { get; } = new MonitoringLib();

        public bool Initialize() => SimulatedMachine.Current.ServiceRunning;

        public bool PlatformCompatibilityCheck() => SimulatedMachine.Current.CompatibilityFlags == SystemCompatibility.SYSTEM_OK;
    }

    public class TuningLib
    {
        public int UpdateSpeedOptimizerState(bool on)
        {
            var machine = SimulatedMachine.Current;
            SPEED_OPTIMIZER_RESULT result;
            if (!machine.SpeedOptimizerSupported) result = SPEED_OPTIMIZER_RESULT.NOT_SUPPORTED;
            else if (on && machine.SpeedOptimizerOn) result = SPEED_OPTIMIZER_RESULT.ALREADY_OPTIMIZED;
            else if (!on && !machine.SpeedOptimizerOn) result = SPEED_OPTIMIZER_RESULT.ALREADY_OFF;
            else
            {
                machine.SpeedOptimizerOn = on;
                result = SPEED_OPTIMIZER_RESULT.SUCCESS;
            }
            return (int)result;
        }

        public int GetSpeedOptimizerState() => (int)(SimulatedMachine.Current.SpeedOptimizerOn
            ? SPEED_OPTIMIZER_RESULT.ALREADY_OPTIMIZED : SPEED_OPTIMIZER_RESULT.NOT_OPTIMIZED);
    }

    public class SystemInfoLib
    {
        public Processor Processor { get; } = new Processor();

        public SystemCompatibility GetSystemCompatibilityFlags() => SimulatedMachine.Current.CompatibilityFlags;

        public List<string> ListPlatformCompatibilityIssues()
        {
            var flags = SimulatedMachine.Current.CompatibilityFlags;
            return Enum.GetValues<SystemCompatibility>().Where(f => f != SystemCompatibility.SYSTEM_OK && flags.HasFlag(f)).Select(f => f.ToString()).ToList();
        }

        public string GetInstalledIpfVersion() => SimulatedMachine.Current.IpfVersion ?? throw new InvalidOperationException("IPF is not installed");

        public string GetProviderVersion() => SimulatedMachine.Current.ProviderVersion ?? throw new InvalidOperationException("No tuning provider is installed");
    }

    public class Processor
    {
        public bool IsIntelSpeedOptimizerSupported() => SimulatedMachine.Current.SpeedOptimizerSupported;
        public bool IsUnderVoltProtectionEnabled() => SimulatedMachine.Current.UnderVoltProtectionEnabled;
        public string GetBrandString() => SimulatedMachine.Current.BrandString ?? throw new InvalidOperationException("The processor gave no brand string");
        public bool IsOverclockSupported() => SimulatedMachine.Current.OverclockSupported;
        public bool IsSystemUnlocked() => SimulatedMachine.Current.SystemUnlocked;
        public bool IsTurboBoostTechnologyEnabled() => SimulatedMachine.Current.TurboBoostEnabled;
        public string NumAllowedOCTurboBins() => SimulatedMachine.Current.AllowedTurboBins;
    }

    public class MonitoringLib
    {
        private volatile bool _running;

        public void Start() => _running = true;
        public void Stop() => _running = false;
        public bool IsRunning() => _running;

        /// <summary>Asking a stopped monitor throws; a running one is ready when the machine has that reading.</summary>
        public bool MonitorIsReady(uint monitorId)
        {
            if (!_running) throw new InvalidOperationException("Monitoring is not running");
            return SimulatedMachine.Current.MonitorValues.ContainsKey(monitorId);
        }

        public decimal GetValue(uint monitorId) => SimulatedMachine.Current.MonitorValues.TryGetValue(monitorId, out var value) && value.HasValue
            ? value.Value : throw new KeyNotFoundException($"No reading for monitor 0x{monitorId:X}");
    }
}
