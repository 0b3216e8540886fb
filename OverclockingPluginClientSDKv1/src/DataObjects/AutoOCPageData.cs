/*
 * Holds one snapshot for the auto-overclock page: five monitor readings, the ISO on flag and the
 * monitoring error codes, plus optional init, compatibility, polling and stop results.
 */
namespace Overclocking.Plugin.ClientSDK.v1.DataObjects
{
    using Overclocking.Plugin.ClientSDK.v1.Enums;
    using System.Collections.Generic;

    public class AutoOCPageData
    {
        public bool IsIsoOn;

        public AutoOCMonitorInfo PCoreFreq;

        public AutoOCMonitorInfo ECoreFreq;

        public AutoOCMonitorInfo PackageTemp;

        public AutoOCMonitorInfo PackageTDP;

        public AutoOCMonitorInfo CpuUtilization;

        public List<MonitoringLibErrorCode> MonitoringLibErrorCodelist;

        public bool IsInitSuccess;

        public List<SystemCompatibilityFlags>? SystemCompatibilityFlags;

        public PollingReturnCode? PollingStatus;

        public bool? IsStopMonitoringSuccess;

        /// <summary>
        /// Sets only the first seven fields, so IsInitSuccess stays false and the three nullable
        /// fields stay null until assigned. The list is stored by reference, so later changes the
        /// caller makes to it show here.
        /// </summary>
        public AutoOCPageData(bool isIsoOn, AutoOCMonitorInfo pCoreFreq, AutoOCMonitorInfo eCoreFreq, AutoOCMonitorInfo packageTemp, AutoOCMonitorInfo packageTDP, AutoOCMonitorInfo cpuUtilization, List<MonitoringLibErrorCode> monitoringLibErrorCodelist)
        {
            IsIsoOn = isIsoOn;
            PCoreFreq = pCoreFreq;
            ECoreFreq = eCoreFreq;
            PackageTemp = packageTemp;
            PackageTDP = packageTDP;
            CpuUtilization = cpuUtilization;
            MonitoringLibErrorCodelist = monitoringLibErrorCodelist;
        }
    }
}
