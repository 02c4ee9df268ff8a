/*
 * Holds one timing entry from Benchmark.Add: a label, the caller-supplied execution count and the
 * measured elapsed milliseconds.
 */
namespace Veldatix.Torvalix.App.Service.Other
{
    public class BenchmarkResult
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public long Elapsed { get; set; }

        public BenchmarkResult(string name, int count, long elapsed)
        {
            this.Name = name;
            this.Count = count;
            this.Elapsed = elapsed;
        }
    }
}
