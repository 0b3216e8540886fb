/*
 * Three-way ISO always-on setting, where NotFound (-1) differs from false.
 */
namespace Overclocking.Plugin.ClientSDK.v1.Enums
{
    public enum ISOAlwaysONSetting
    {
        ISOAlwaysON_False = 0,
        ISOAlwaysON_True = 1,
        ISOAlwaysON_NotFound = -1
    }
}
