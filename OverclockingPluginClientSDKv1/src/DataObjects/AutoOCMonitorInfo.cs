/*
 * Holds one optional monitor reading together with the availability return code reported for it;
 * the mapper builds one per monitored metric.
 */
namespace Overclocking.Plugin.ClientSDK.v1.DataObjects
{
    public class AutoOCMonitorInfo
    {
        public decimal? MonitorValue;
        public Overclocking.Plugin.ClientSDK.v1.Enums.MonitorAvailabilityReturnCode ReturnCode;

        public AutoOCMonitorInfo(decimal? monitorValue, Overclocking.Plugin.ClientSDK.v1.Enums.MonitorAvailabilityReturnCode returnCode)
        {
            MonitorValue = monitorValue;
            ReturnCode = returnCode;
        }
    }
}
