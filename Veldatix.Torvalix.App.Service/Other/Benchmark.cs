using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Veldatix.Torvalix.App.Service.Other
{
    /// <summary>
    /// Stopwatch is used to measure the execution time of a snippet of code.
    /// </summary>
    public class Benchmark
    {
        /// <summary>
        /// Provides all stopwatch results for individual benchmark runs
        /// </summary>
        public List<BenchmarkResult> Results { get; } = new List<BenchmarkResult>();

        /// <summary>
        /// Returns a human-readable string of the benchmark results
        /// </summary>
        public string Report => string.Join(Environment.NewLine, this.Results
            .Select(x => $"{x.Name} = {x.Elapsed} ms")) +
                                Environment.NewLine +
                                $"Total = {this.Results.Sum(x => x.Elapsed)} ms";

        /// <summary>
        /// Wraps stopwatch ElapsedMilliseconds for a given delegate function, e.g. benchmark.Add("SomeMethod", myClass.SomeMethod);
        /// </summary>
        /// <param name="name">Name of the benchmark collection</param>
        /// <param name="count">Number of executions</param>
        /// <param name="action">Tested action</param>
        /// <returns>Benchmark result</returns>
        public BenchmarkResult Add(string name, int count, Action action)
        {
            // The action runs once; count is only recorded with the result and never used to
            // repeat the action or average the time.
            var stopwatch = Stopwatch.StartNew();
            action.Invoke();
            stopwatch.Stop();

            var elapsed = stopwatch.ElapsedMilliseconds;
            $"{name} ({count}) took {elapsed} ms".ToString();

            // Every call appends a result, so Report and its total cover all calls made on this
            // instance.
            var result = new BenchmarkResult(name, count, elapsed);
            this.Results.Add(result);

            return result;
        }
    }
}
