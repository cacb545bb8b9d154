/*
 * Holds nine private unsigned counters for plug, work, standby, sleep, no-tool and error times and
 * counts. The constructor sets nothing, so every counter starts at the uint default of zero.
 */
using Beldebex.Communication;
using Beldebex.Communication.Protocol;
using GalaSoft.MvvmLight;
using Microsoft.Runtime.CompilerServices;

namespace Beldebex.Machine
{
    /// <summary>
    /// 统计类(暂时无用)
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
        public Statistics()
        {
        }
    }
}
