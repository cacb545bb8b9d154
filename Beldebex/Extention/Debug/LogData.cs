/*
 * Holds one log entry's data: type, time, tick, stack trace, format and arguments, a byte span
 * given by offset and length, text, owner and formatter; the constructor sets only Type, by
 * default LogDataType.Default.
 */
using System;
using System.Diagnostics;

namespace Beldebex.Extention.Debug
{
    public class LogData
    {
        public LogDataType Type;
        public DateTime Time;
        public uint Tick;
        public StackTrace Trace;
        public string Format;
        public object[] Args;
        public byte[] Bytes;
        public int Offset;
        public int Length;
        public string Text;
        public string OwnerName;
        public ILogFormater LogFormater;
        public LogData(LogDataType type = LogDataType.Default)
        {
            Type = type;
        }
    }
}
