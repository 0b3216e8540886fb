/*
 * Reasons a system may fail compatibility checks, held as 64-bit values; SYSTEM_OK is zero and
 * each other member is one distinct bit.
 */
namespace Overclocking.Plugin.ClientSDK.v1.Enums
{
    public enum SystemCompatibilityFlags : ulong
    {
        SYSTEM_OK = 0,
        SYSTEM_UNCHECKED = 1,
        /// <summary>
        /// Bit value 2 has no member, so the values jump from 1 to 4.
        /// </summary>
        UCODE_UNPATCHED = 4,
        UCODE_UNPATCHABLE = 8,
        WINDOWS_UNPATCHED = 16,
        WINDOWS_UNPATCHABLE = 32,
        NO_UV_PROTECTION = 64,
        VBS_ENABLED = 128,
        NON_INTEL_SYSTEM_DETECTED = 256,
        IPF_INVALID_VERSION = 512,
        IPF_ERROR = 1024,
        IPF_NOT_RUNNING = 2048,
        SERVICE_NOT_RUNNING = 4096,
        HARDWARE_OC_LOCKED = 8192,
        IPF_REBOOT_REQUIRED = 16384,
        SYSTEM_OLDER_PLATFORM = 32768,
        ISO_NOT_SUPPORTED = 65536,
        XTU_INVALID_VERSION = 131072,
        INVALID_PLATFORM = 262144,
        /// <summary>
        /// A combined value such as VBS_ENABLED with IPF_ERROR (1152) names no single member.
        /// </summary>
        Undefined = 524288
    }
}
