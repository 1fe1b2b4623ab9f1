using System.Diagnostics;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// Timing trace of the site load: each message goes to the log with the milliseconds passed
    /// since StartElapsedTime.
    /// </summary>
    public sealed class PerformanceLogger
    {
        public static PerformanceLogger Instance { get; } = new PerformanceLogger();

        private readonly Stopwatch mStopwatch = new Stopwatch();

        private PerformanceLogger()
        {
        }

        public void StartElapsedTime()
        {
            mStopwatch.Restart();
        }

        public void Log(string message)
        {
            Logger.log("[" + mStopwatch.ElapsedMilliseconds + " ms] " + message);
        }
    }
}
