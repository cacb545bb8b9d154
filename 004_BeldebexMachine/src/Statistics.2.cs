namespace Beldebex.Machine
{
    /// <summary>
    /// Every counter here is private and unsigned 32-bit, so only code inside this class can read
    /// or set it.
    /// </summary>
    public class Statistics
    {
        private uint PlugTime { get; set; }

        private uint WorkTime { get; set; }

        private uint StandbyTime { get; set; }

        private uint StandbyCount { get; set; }

        private uint SleepTime { get; set; }

        private uint SleepCount { get; set; }

        private uint NoToolTime { get; set; }

        private uint SleepCycles { get; set; }

        private uint ErrorCount { get; set; }
    }
}
