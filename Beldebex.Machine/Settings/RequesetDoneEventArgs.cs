/*
 * Carries the outcome of a finished setting request to event handlers: the value before and after,
 * the Modbus response, and the IsSet flag supplied by whoever raises it.
 */
using Beldebex.Communication.Protocol.Modbus;
using System;

namespace Beldebex.Machine.Settings
{
    public class RequesetDoneEventArgs : EventArgs
    {
        public object OldValue { get; private set; }
        public object Value { get; private set; }
        public ModbusResponse Response { get; private set; }

        public bool IsSet { get; private set; }

        public RequesetDoneEventArgs(object oldValue, object value, ModbusResponse modbusResponse, bool isSet)
        {
            OldValue = oldValue;
            Value = value;
            Response = modbusResponse;
            IsSet = isSet;
        }
    }
}
