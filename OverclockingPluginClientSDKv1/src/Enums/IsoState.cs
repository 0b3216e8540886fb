/*
 * Outcome codes of an ISO operation, from success through failures, with Undefined (10) after the
 * last code. A field of this type that is never set reads as ISO_SUCCESS, value 0.
 */
namespace Overclocking.Plugin.ClientSDK.v1.Enums
{
    public enum IsoState
    {
        ISO_SUCCESS = 0,
        ISO_ALREADY_OPTIMIZED = 1,
        ISO_ALREADY_OPTIMIZED_EXTREME = 2,
        ISO_NOT_SUPPORTED = 3,
        ISO_TURBO_NON_TUNABLE = 4,
        ISO_NOT_OPTIMIZED = 5,
        ISO_ALREADY_OFF = 6,
        ISO_OPTIMIZED_PROCESSOR = 7,
        ISO_FAILED = 8,
        ISO_FAILED_UVP = 9,
        Undefined = 10
    }
}
