// Stand-in for the tuning SDK's shared types: the speed optimizer's result codes and the system
// compatibility flags.
using System;
using IntelOverclockingSDK.Common.Constants;

namespace IntelOverclockingSDK.Common.Constants
{
    public enum SPEED_OPTIMIZER_RESULT
    {
        SUCCESS = 0,
        ALREADY_OPTIMIZED = 1,
        NOT_SUPPORTED = 3,
        NOT_OPTIMIZED = 5,
        ALREADY_OFF = 6,
    }
}

namespace IntelOverclockingSDK.Common
{
    public static class SpeedOptimizerResultExtensions
    {
        public static bool IndicatesISOIsOn(this SPEED_OPTIMIZER_RESULT result) => result == SPEED_OPTIMIZER_RESULT.ALREADY_OPTIMIZED;
    }
}

namespace IronCity.Common
{
    [Flags]
    public enum SystemCompatibility : ulong
    {
        SYSTEM_OK = 0,
        SYSTEM_UNCHECKED = 1 << 0,
        UCODE_UNPATCHED = 1 << 1,
        UCODE_UNPATCHABLE = 1 << 2,
        WINDOWS_UNPATCHED = 1 << 3,
        WINDOWS_UNPATCHABLE = 1 << 4,
        NO_UV_PROTECTION = 1 << 5,
        VBS_ENABLED = 1 << 6,
        NON_INTEL_SYSTEM_DETECTED = 1 << 7,
        IPF_INVALID_VERSION = 1 << 8,
        IPF_ERROR = 1 << 9,
        IPF_NOT_RUNNING = 1 << 10,
        SERVICE_NOT_RUNNING = 1 << 11,
        HARDWARE_OC_LOCKED = 1 << 12,
        IPF_REBOOT_REQUIRED = 1 << 13,
    }
}
