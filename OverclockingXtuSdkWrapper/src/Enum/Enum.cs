/*
 * Enumerations exposed to COM clients: event kinds, and single-bit system compatibility flags that
 * callers combine with OR and test with AND.
 */
using System;
using System.Runtime.InteropServices;

namespace OverclockingXtuSdkWrapper.Enum
{
    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in declaration order, so reordering them changes
    /// what COM clients receive.
    /// </summary>
    [ComVisible(true)]
    public enum EventType
    {
        OnComXtuSleep,
        OnComXtuAwake,
        Benchmark_Run,
    }
    
    /// <summary>
    ///     System compatibility flag enum
    /// </summary>
    [ComVisible(true)]
    public enum IsoSystemCompatibilityFlags : ulong
    {
        /// <summary>
        /// Zero means no problem bit is set, and every other member is a distinct power of two; for
        /// example, VBS_ENABLED with IPF_ERROR gives 128 | 1024 = 1152.
        /// </summary>
        SYSTEM_OK = 0,
        SYSTEM_UNCHECKED = 1 << 0,
        UCODE_UNPATCHED = 1 << 2,
        UCODE_UNPATCHABLE = 1 << 3,
        WINDOWS_UNPATCHED = 1 << 4,
        WINDOWS_UNPATCHABLE = 1 << 5,
        NO_UV_PROTECTION = 1 << 6,
        VBS_ENABLED = 1 << 7,
        NON_INTEL_SYSTEM_DETECTED = 1 << 8,
        IPF_INVALID_VERSION = 1 << 9,
        IPF_ERROR = 1 << 10,
        IPF_NOT_RUNNING = 1 << 11,
        SERVICE_NOT_RUNNING = 1 << 12,
        HARDWARE_OC_LOCKED = 1 << 13,
        IPF_REBOOT_REQUIRED = 1 << 14,
        SYSTEM_OLDER_PLATFORM = 1 << 15,
        ISO_NOT_SUPPORTED = 1 << 16,
        XTU_INVALID_VERSION = 1 << 17,
        INVALID_PLATFORM = 1 << 18,
        Undefined = 1 << 19
    }
}
