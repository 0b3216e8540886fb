/*
 * Records a benchmark score and when it last ran.
 */
using System;

namespace Overclocking.Plugin.ClientSDK.v1.DataObjects
{
    public class OCBenchmarkData
    {
        public decimal score;

        public DateTime LastRun;
    }

}
