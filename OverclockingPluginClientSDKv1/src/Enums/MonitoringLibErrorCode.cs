/*
 * Monitoring failure codes; a zero default reads as Monitoring_Not_Started, and values 4 to 9 are
 * unused.
 */
namespace Overclocking.Plugin.ClientSDK.v1.Enums
{
    public enum MonitoringLibErrorCode
    {
        Monitoring_Not_Started = 0,
        Unknown_Failure_Monitoring_Plugin = 1,
        Unknown_Failure_PollingWorker_Plugin = 2,
        Get_IsoOn_Fail = 3,
        Undefined = 10
    }
}
