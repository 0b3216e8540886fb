/*
 * Describes whether a platform can run auto-overclocking: processor and SKU names, component
 * version strings and compatibility flags.
 */
namespace Overclocking.Plugin.ClientSDK.v1.DataObjects
{
    using Overclocking.Plugin.ClientSDK.v1.Enums;
    using System.Collections.Generic;

    public class AutoOCPlatformEligibility
    {
        public string? ProcessorName;
        public bool IsISOSupportedSystem;
        /// <summary>
        /// Not set by any code here, so it is null until assigned.
        /// </summary>
        public List<SystemCompatibilityFlags> CompatibilityFlags;
        public string? IPFVersion;
        public string? XTUVersion;
        public bool? IsUPVEnabled;
        public string? HWSKU;
    }
}
