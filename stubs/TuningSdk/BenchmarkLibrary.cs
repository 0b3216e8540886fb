// Stand-in for the tuning SDK's benchmark library: a run takes the simulated machine's benchmark
// time, then completes on another thread with its score.
using System;
using System.Threading.Tasks;
using TuningSdk;

namespace Intel.Benchmark.SDK.Profile
{
    public enum BenchmarkId
    {
        Cinebench_R23_MT,
    }

    public enum BenchmarkStatus
    {
        BenchmarkCompleted,
        BenchmarkCompletedPartially,
    }

    public class XtuBenchmarkData
    {
        public BenchmarkStatus Status { get; set; }
        public decimal BenchmarkScore { get; set; }
    }

    public interface IBenchmarkLibrary
    {
        event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;
        void Initialize();
        void StartBenchmarkRun(BenchmarkId benchmarkId);
    }

    public class BenchmarkLibrary : IBenchmarkLibrary
    {
        public static BenchmarkLibrary Instance { get; } = new BenchmarkLibrary();

        public event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;

        /// <summary>Nothing to prepare on the simulated machine.</summary>
        public void Initialize() { }

        public void StartBenchmarkRun(BenchmarkId benchmarkId)
        {
            var machine = SimulatedMachine.Current;
            var result = new XtuBenchmarkData { Status = BenchmarkStatus.BenchmarkCompleted, BenchmarkScore = machine.BenchmarkScore };
            Task.Delay(TimeSpan.FromSeconds(machine.BenchmarkSeconds)).ContinueWith(_ => BenchmarkfullRunCompleted?.Invoke(result));
        }
    }
}
