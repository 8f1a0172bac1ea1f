using System;
using System.Diagnostics;

namespace BxLibCore
{
    /// <summary>
    /// Times the block it wraps and traces its name and duration when that reaches the
    /// threshold in milliseconds (0 traces every run).
    /// </summary>
    public sealed class BXPerformanceBottleneckDetector : IDisposable
    {
        private readonly string myName;
        private readonly int myThresholdMs;
        private readonly Stopwatch myWatch = Stopwatch.StartNew();

        public BXPerformanceBottleneckDetector(string name) : this(name, 0)
        {
        }

        public BXPerformanceBottleneckDetector(string name, int thresholdMs)
        {
            myName = name;
            myThresholdMs = thresholdMs;
        }

        public void Dispose()
        {
            myWatch.Stop();
            if (myWatch.ElapsedMilliseconds >= myThresholdMs)
                Trace.WriteLine(myName + ": " + myWatch.ElapsedMilliseconds + " ms");
        }
    }
}
