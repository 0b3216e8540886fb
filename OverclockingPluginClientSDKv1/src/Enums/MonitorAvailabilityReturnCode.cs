/*
 * Monitor readiness codes; values 3 to 9 have no member before Undefined (10).
 */
namespace Overclocking.Plugin.ClientSDK.v1.Enums
{
    public enum MonitorAvailabilityReturnCode
    {
        Monitor_Ready_Get_Monitor_Success = 0,
        Monitor_Not_Ready_Each_Monitor = 1,
        Monitor_Status_Unknown_Each_Monitor = 2,
        Undefined = 10
    }
}
