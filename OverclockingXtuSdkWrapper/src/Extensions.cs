/*
 * Translates compatibility flags from the shared library's SystemCompatibility enum into this
 * wrapper's COM-visible IsoSystemCompatibilityFlags. The conversion walks every value defined in
 * the source enum and keeps only those set in the input. It then maps each kept value by member
 * name to the matching destination bit, so the two enums need not share bit positions. Source
 * values without a case in the switch are dropped.
 */
using System;
using IronCity.Common;
using OverclockingXtuSdkWrapper.Enum;

namespace OverclockingXtuSdkWrapper
{
    /// <summary>
    /// Used by OverclockingComInterface.GetSystemCompatibilityFlags to convert the SDK result
    /// before it is returned over COM.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        ///     Converts a Product.Utilities.SystemCompatibility to a Product.Contracts.Enums.IsoSystemCompatibilityFlags
        /// </summary>
        /// <param name="SourceFlags">Product.Utilities.SystemCompatibility's to be converted</param>
        /// <returns>Product.Contracts.Enums.IsoSystemCompatibilityFlags</returns>
        public static IsoSystemCompatibilityFlags ToIsoSystemCompatibilityFlags(this SystemCompatibility SourceFlags)
        {
            // Starts at zero, so the result stays SYSTEM_OK when no mapped source flag is set, for
            // example when SourceFlags has no bits at all.
            IsoSystemCompatibilityFlags DestinationFlags = IsoSystemCompatibilityFlags.SYSTEM_OK;

            // Enum.GetValues yields each defined member, so the loop visits every source flag
            // whether or not it is set.
            foreach (SystemCompatibility flag in System.Enum.GetValues(typeof(SystemCompatibility)))
            {
                // HasFlag is true only when all bits of flag are present in SourceFlags, and it is
                // always true for a zero-valued member.
                if (SourceFlags.HasFlag(flag))
                {
                    // For example, an input with UCODE_UNPATCHED and VBS_ENABLED set yields 4 |
                    // 128 = 132. Destination members from SYSTEM_OLDER_PLATFORM through Undefined
                    // have no case here, so this method never produces them.
                    switch (flag)
                    {
                        case SystemCompatibility.SYSTEM_OK:
                            // OR-ing zero leaves the result unchanged; this case only makes the
                            // SYSTEM_OK mapping explicit.
                            DestinationFlags |= IsoSystemCompatibilityFlags.SYSTEM_OK;
                            break;
                        case SystemCompatibility.SYSTEM_UNCHECKED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.SYSTEM_UNCHECKED;
                            break;
                        case SystemCompatibility.UCODE_UNPATCHED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.UCODE_UNPATCHED;
                            break;
                        case SystemCompatibility.UCODE_UNPATCHABLE:
                            DestinationFlags |= IsoSystemCompatibilityFlags.UCODE_UNPATCHABLE;
                            break;
                        case SystemCompatibility.WINDOWS_UNPATCHED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.WINDOWS_UNPATCHED;
                            break;
                        case SystemCompatibility.WINDOWS_UNPATCHABLE:
                            DestinationFlags |= IsoSystemCompatibilityFlags.WINDOWS_UNPATCHABLE;
                            break;
                        case SystemCompatibility.NO_UV_PROTECTION:
                            DestinationFlags |= IsoSystemCompatibilityFlags.NO_UV_PROTECTION;
                            break;
                        case SystemCompatibility.VBS_ENABLED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.VBS_ENABLED;
                            break;
                        case SystemCompatibility.NON_INTEL_SYSTEM_DETECTED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.NON_INTEL_SYSTEM_DETECTED;
                            break;
                        case SystemCompatibility.IPF_INVALID_VERSION:
                            DestinationFlags |= IsoSystemCompatibilityFlags.IPF_INVALID_VERSION;
                            break;
                        case SystemCompatibility.IPF_ERROR:
                            DestinationFlags |= IsoSystemCompatibilityFlags.IPF_ERROR;
                            break;
                        case SystemCompatibility.IPF_NOT_RUNNING:
                            DestinationFlags |= IsoSystemCompatibilityFlags.IPF_NOT_RUNNING;
                            break;
                        case SystemCompatibility.SERVICE_NOT_RUNNING:
                            DestinationFlags |= IsoSystemCompatibilityFlags.SERVICE_NOT_RUNNING;
                            break;
                        case SystemCompatibility.HARDWARE_OC_LOCKED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.HARDWARE_OC_LOCKED;
                            break;
                        case SystemCompatibility.IPF_REBOOT_REQUIRED:
                            DestinationFlags |= IsoSystemCompatibilityFlags.IPF_REBOOT_REQUIRED;
                            break;
                    }
                }
            }
            // Returns the accumulated bits, which callers test for individual problems with
            // bitwise AND.
            return DestinationFlags;
        }
    }
}
