using System.Collections.Generic;

using Overclocking.Contract.Messages;
using Overclocking.Plugin.ClientSDK.v1.DataObjects;
using Overclocking.Plugin.ClientSDK.v1.Enums;
using Overclocking.Plugin.Contract.DataObjects;

using OverclockingXtuSdkWrapper.Enum;

namespace Overclocking.Plugin.ClientSDK.v1
{
    /// <summary>
    /// Converts messages received from the service into the client data objects, mapping any
    /// integer code the enums do not define to Undefined.
    /// </summary>
    internal static class Mapper
    {
        /// <summary>
        /// Plain numeric cast, so a service value with no matching member passes through unchanged
        /// instead of becoming Undefined.
        /// </summary>
        public static SystemCompatibilityFlags ToSystemCompatibilityFlag(this IsoSystemCompatibilityFlags result)
        {
            return (SystemCompatibilityFlags)result;
        }
        public static List<SystemCompatibilityFlags> ToSystemCompatibilityFlagList(this List<IsoSystemCompatibilityFlags> SystemCompatibilityFlagsList)
        {
            // The list is allocated before the null check, but a null input still returns null,
            // not an empty list.
            List<SystemCompatibilityFlags> issueList = new List<SystemCompatibilityFlags>();
            if (SystemCompatibilityFlagsList == null)
                return null;
            SystemCompatibilityFlagsList.ForEach(i => issueList.Add(i.ToSystemCompatibilityFlag()));
            return issueList;
        }

        /// <summary>
        /// ProcessorName and HWSKU both come from result.HWSKU. A null flag list on the service
        /// side gives null CompatibilityFlags here.
        /// </summary>
        public static AutoOCPlatformEligibility ToAutoOCPlatformEligibility(this PlatformCompatibility result)
        {
            return new AutoOCPlatformEligibility
            {
                IsISOSupportedSystem = result.IsSystemCompatible,
                ProcessorName = result.HWSKU,
                CompatibilityFlags = result.List.ToSystemCompatibilityFlagList(),
                IPFVersion = result.IPFVersion,
                XTUVersion = result.XTUVersion,
                HWSKU = result.HWSKU,
                IsUPVEnabled = result.IsUPVEnabled,
            };
        }

        /// <summary>
        /// Null ISOResult stays null; a value outside IsoState becomes Undefined.
        /// </summary>
        public static AutoOCResult ToAutoOCResult(this Plugin.Contract.DataObjects.AutoOverclockingResult result)
        {
            return new AutoOCResult
            {
                IsCurrentOCOperationSuccess = result.IsCurrentOCOperationSuccess,
                IsInitSuccess = result.IsInitSuccess,
                SystemCompatibilityFlags = result.SystemCompatibilityFlagsList.ToSystemCompatibilityFlagList(),
                ISOResult = GetIsoStateEnumFromValue(result.ISOResult),
            };
        }

        /// <summary>
        /// Every monitor keeps its reading with its own availability code. Note the constructor
        /// takes temperature before power, so the order differs from the lines above.
        /// </summary>
        public static AutoOCPageData ToAutoOCPageData(this Plugin.Contract.DataObjects.AutoOverclockingPageData result)
        {
            AutoOCMonitorInfo pCurInfo = new AutoOCMonitorInfo(result.PCoreFreq, GetMonitorReturnCodeEnumFromValue(result.PCoreMonitorAvailabilityReturnCode));
            AutoOCMonitorInfo eCurInfo = new AutoOCMonitorInfo(result.ECoreFreq, GetMonitorReturnCodeEnumFromValue(result.ECoreMonitorAvailabilityReturnCode));
            AutoOCMonitorInfo cpuUtilInfo = new AutoOCMonitorInfo(result.CpuUtilization, GetMonitorReturnCodeEnumFromValue(result.CpuUtilMonitorAvailabilityReturnCode));
            AutoOCMonitorInfo powerInfo = new AutoOCMonitorInfo(result.PackageTDP, GetMonitorReturnCodeEnumFromValue(result.PackageTDPMonitorAvailabilityReturnCode));
            AutoOCMonitorInfo tempInfo = new AutoOCMonitorInfo(result.PackageTemp, GetMonitorReturnCodeEnumFromValue(result.PackageTempMonitorAvailabilityReturnCode));
            // GetMonitLibErrorCodeEnumListFromValueList enumerates its list without a null check,
            // so a null MonitoringLibErrorCodelist throws here.
            return new AutoOCPageData(result.IsIsoOn, pCurInfo, eCurInfo, tempInfo, powerInfo, cpuUtilInfo, GetMonitLibErrorCodeEnumListFromValueList(result.MonitoringLibErrorCodelist))
            {
                IsInitSuccess = result.IsInitSuccess,
                SystemCompatibilityFlags = result.SystemCompatibilityFlagsList.ToSystemCompatibilityFlagList(),
                PollingStatus = GetPollingCodeEnumFromValue(result.PollingStatus),
                IsStopMonitoringSuccess = result.IsStopMonitoringSuccess,
            };
        }

        public static OCBenchmarkData ToOCBenchmarkData(this Plugin.Contract.DataObjects.BenchmarkData result)
        {
            return new OCBenchmarkData()
            {
                score = result.score,
                LastRun = result.LastRun,
            };
        }

        // Private methods defined to avoid direct casting of int value to enum.
        // This is done to ensure under no other scenario, the value of IsoState
        // enum is changed. This is to ensure no other process is using IsoState
        // enum directly to ensure no application using different version of 
        // IsoState enum mistakenly use overclocking plugin version having 
        // different enum value 
        private static IsoState? GetIsoStateEnumFromValue(int? isoState)
        {
            if (isoState == null)
                return null;

            // Enum.IsDefined gets the boxed int, which is accepted because IsoState's underlying
            // type must be int for this to work; any other underlying type throws
            // ArgumentException.
            if (!System.Enum.IsDefined(typeof(IsoState), isoState))
            {
                // An unknown value, such as one sent by a newer service, maps to Undefined instead
                // of a member with no name.
                return IsoState.Undefined;
            }
            return (IsoState)isoState;
        }

        // Private methods defined to avoid direct casting of int value to enum.
        // This is done to ensure under no other scenario, the value of PollingReturnCode
        // enum is changed. This is to ensure no other process is using PollingReturnCode
        // enum directly to ensure no application using different version of 
        // PollingReturnCode enum mistakenly use overclocking plugin version having 
        // different enum value 
        private static PollingReturnCode? GetPollingCodeEnumFromValue(int? returnCode)
        {
            if (returnCode == null)
                return null;

            if (!System.Enum.IsDefined(typeof(PollingReturnCode), returnCode))
            {
                return PollingReturnCode.Undefined;
            }
            return (PollingReturnCode)returnCode.Value;
        }

        /// <summary>
        /// An unknown code maps to Undefined.
        /// </summary>
        private static MonitorAvailabilityReturnCode GetMonitorReturnCodeEnumFromValue(int retCode)
        {
            MonitorAvailabilityReturnCode returnCode;
            if (System.Enum.IsDefined(typeof(MonitorAvailabilityReturnCode), retCode))
            {
                returnCode = (MonitorAvailabilityReturnCode)retCode;
            }
            else
            {
                returnCode = MonitorAvailabilityReturnCode.Undefined;
            }
            return returnCode;
        }

        private static List<MonitoringLibErrorCode> GetMonitLibErrorCodeEnumListFromValueList(List<int> returnCodes)
        {
            List<MonitoringLibErrorCode> errorCodeList = new List<MonitoringLibErrorCode>();
            // The output keeps the input's length and order, with Undefined in place of each
            // unknown code, so positions still line up with the service's list.
            foreach (int returnCode in returnCodes)
            {
                if (System.Enum.IsDefined(typeof(MonitoringLibErrorCode), returnCode))
                {
                    errorCodeList.Add((MonitoringLibErrorCode)returnCode);
                }
                else
                {
                    errorCodeList.Add(MonitoringLibErrorCode.Undefined);
                }
            }
            return errorCodeList;
        }
    }
}
