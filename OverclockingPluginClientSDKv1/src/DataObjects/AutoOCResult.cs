/*
 * Reports one auto-overclock operation: its success, initialization, compatibility flags and
 * resulting ISO state.
 */
namespace Overclocking.Plugin.ClientSDK.v1.DataObjects
{
    using Overclocking.Plugin.ClientSDK.v1.Enums;
    using System.Collections.Generic;

    public class AutoOCResult
    {
        public bool IsCurrentOCOperationSuccess;

        public bool IsInitSuccess;

        public List<SystemCompatibilityFlags>? SystemCompatibilityFlags;

        /// <summary>
        /// Nullable, so an unset result reads as null rather than ISO_SUCCESS.
        /// </summary>
        public IsoState? ISOResult;
    }
}
