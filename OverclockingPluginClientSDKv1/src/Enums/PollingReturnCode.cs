/*
 * Polling states; an unassigned value reads as Polling_ON (0), and values 5 to 9 are unused.
 */
namespace Overclocking.Plugin.ClientSDK.v1.Enums
{
    public enum PollingReturnCode
    {
        Polling_ON = 0,
        Polling_OFF = 1,
        Polling_OFF_IsoOff = 2,
        Polling_NotStarted_InitFail = 3,
        Polling_NotStarted_Iso_Off = 4,
        Undefined = 10
    }
}
