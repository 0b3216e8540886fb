/*
 * Plain data holders for the overclocking contract: platform compatibility facts, the outcome of
 * switching auto overclocking on or off, one page of live monitoring readings, and a benchmark
 * score with its run time. They have no behaviour. The message records in
 * Overclocking.Contract.Messages wrap them as request and reply bodies. Their public setters and
 * implicit parameterless constructors let a serializer build them.
 */
using System;
using System.Collections.Generic;
using OverclockingXtuSdkWrapper.Enum;

namespace Overclocking.Plugin.Contract.DataObjects
{
    public class PlatformCompatibility
    {
        public bool IsSystemCompatible { get; set; }
        public string HWSKU { get; set; }
        public List<IsoSystemCompatibilityFlags> List { get; set; }
        public string IPFVersion { get; set; }
        public string XTUVersion { get; set; }
        /// <summary>
        /// Nullable, unlike IsSystemCompatible, so a reply can hold a third state, null, besides
        /// true and false.
        /// </summary>
        public bool? IsUPVEnabled { get; set; }
    }

    /// <summary>
    /// This one shape answers both the turn-on and the turn-off replies.
    /// </summary>
    public class AutoOverclockingResult
    {
        public bool IsCurrentOCOperationSuccess { get; set; }
        public bool IsInitSuccess { get; set; }
        public List<IsoSystemCompatibilityFlags> SystemCompatibilityFlagsList { get; set; }
        public int? ISOResult { get; set; }
    }

    /// <summary>
    /// One page of live data: each reading, null when it was not read, beside its availability code.
    /// </summary>
    public class AutoOverclockingPageData
    {
        public bool IsIsoOn { get; set; }
        public decimal? PCoreFreq { get; set; }
        public int PCoreMonitorAvailabilityReturnCode { get; set; }
        public decimal? ECoreFreq { get; set; }
        public int ECoreMonitorAvailabilityReturnCode { get; set; }
        public decimal? PackageTemp { get; set; }
        public int PackageTempMonitorAvailabilityReturnCode { get; set; }
        public decimal? PackageTDP { get; set; }
        public int PackageTDPMonitorAvailabilityReturnCode { get; set; }
        public decimal? CpuUtilization { get; set; }
        public int CpuUtilMonitorAvailabilityReturnCode { get; set; }
        public List<int> MonitoringLibErrorCodelist { get; set; }
        public bool IsInitSuccess { get; set; }
        public List<IsoSystemCompatibilityFlags> SystemCompatibilityFlagsList { get; set; }
        public int? PollingStatus { get; set; }
        public bool? IsStopMonitoringSuccess { get; set; }
    }

    public class BenchmarkData
    {
        public decimal score { get; set; }
        public DateTime LastRun { get; set; }
    }
}
