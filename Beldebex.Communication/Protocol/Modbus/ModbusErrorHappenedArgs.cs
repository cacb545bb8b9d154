/*
 * Carries one Modbus error message to event handlers; the constructor sets it and it cannot be
 * changed afterwards.
 */
using System;

namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Modbus错误事件参数。
    /// </summary>
    public class ModbusErrorHappenedArgs : EventArgs
    {
        /// <summary>
        /// 错误信息。
        /// </summary>
        public string Message { get; private set; }

        public ModbusErrorHappenedArgs(string message)
        {
            Message = message;
        }
    }
}
