using Beldebex.Communication;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Beldebex.Machine.Requesters
{
    public class ModbusRegisterEx : Request, ICloneable, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public override bool IsReadable
        {
            get { return ReadCode.HasValue; }
            set
            {
                // Enabling reads always selects 03, replacing 01 or 04.
                if (value)
                    this.ReadCode = ModbusCode.ReadHoldReg03;
                else
                    this.ReadCode = null;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsReadable"));
            }
        }
        public override bool IsWritable
        {
            get { return WriteCode.HasValue; }
            set
            {
                if (value)
                    this.WriteCode = Count == 1 ? ModbusCode.WriteSingleReg06 : ModbusCode.WriteMultipleRegs10;
                else
                    this.WriteCode = null;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsWritable"));
            }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { this._Name = value; PropertyChanged?.Invoke(this,new System.ComponentModel.PropertyChangedEventArgs("Name")); }
        }

        private ushort _Register;
        public ushort Register
        {
            get { return _Register; }
            set { _Register = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Register")); }
        }

        private ushort _Offset;
        public ushort Offset
        {
            get { return _Offset; }
            set { _Offset = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Offset")); }
        }

      
        /// <summary>
        /// This is the size in bytes at two bytes per register, so Count 3 gives 6.
        /// </summary>
        public int Length
        {
            get { return Count * 2; }
        }

        private ushort _Count;
      
        public ushort Count
        {
            get { return _Count; }
            set 
            { 
                _Count= value;
                // Re-running the IsWritable setter picks WriteCode again from the new Count: 06
                // for one word, 10 for more. Any other write code, such as 05, is replaced
                // whenever Count is set while writable.
                IsWritable = IsWritable;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Count"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Length"));
            }
        }

        private ModbusCode? _ReadCode = ModbusCode.ReadHoldReg03;

        public ModbusCode? ReadCode
        {
            get { return _ReadCode; }
            set { _ReadCode = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ReadCode")); PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsReadable")); }
        }

        private ModbusCode? _WriteCode = ModbusCode.WriteSingleReg06;

        public ModbusCode? WriteCode
        {
            get { return _WriteCode; }
            set { _WriteCode = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("WriteCode")); PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsWritable")); }
        }



        public ModbusRegisterEx(string name, ushort register, ModbusCode? readCode = ModbusCode.ReadHoldReg03, ModbusCode? writeCode = ModbusCode.WriteSingleReg06, ushort count = 1)
        {
            this.Name = name;
            this.Register = register;
            this.ReadCode = readCode;
            this.WriteCode = writeCode;
            // Count is set after WriteCode, so a non-null writeCode argument ends up as 06 or 10
            // depending on count.
            this.Count = count;
        }

        public object Clone()
        {
            // Built through the constructor, so the copy's WriteCode is derived again from Count.
            return new ModbusRegisterEx(this.Name, this.Register, this.ReadCode, this.WriteCode, this.Count);
        }

        public void CopyTo(ModbusRegisterEx register)
        {
            register.Name = this.Name;
            register.Register = this.Register;
            register.ReadCode = this.ReadCode;
            register.WriteCode = this.WriteCode;
            register.Count = this.Count;
        }



        async  Task<ModbusResponse> ReadAsync(ISession session, object address, ushort offset, ITool tool = null, CancellationToken? cancellationToken = default(CancellationToken?), int timoeut = 300, int resendCount = 2)
        {
            ModbusResponse response = null;
            // The address must be a boxed int, or the unboxing throws. Values above 255 keep only
            // the low byte, so 257 becomes 1.
            var slaveAddress = (byte)(int)address;
            // The offset is combined with a bitwise OR, not added. For example, offset 0x0100 with
            // register 0x0005 gives 0x0105. The result equals the sum only when their bits do not
            // overlap.
            ushort registerAddress = (ushort)(offset | Register);

            switch (ReadCode)
            {

                case ModbusCode.ReadCoilStatus01:
                    response = await ModbusClient.ReadCoilStatus01Async(session, slaveAddress, registerAddress, Count, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.ReadInputRegs04:
                    response = await ModbusClient.ReadInputRegs04Async(session, slaveAddress, registerAddress, Count, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.ReadHoldReg03:
                // A null ReadCode also falls through to a 03 read, so reading does not check
                // IsReadable.
                default:
                    response = await ModbusClient.ReadHoldRegs03Async(session, slaveAddress, registerAddress, Count, cancellationToken, timoeut, resendCount);
                    break;
            }

            // The hook's result replaces the response. A return value that is not a ModbusResponse
            // becomes null.
            if (ReadDone != null)
                response = ReadDone(tool, response) as ModbusResponse;

            return response;
        }


        public override async Task<ModbusResponse> ReadAsync(ISession session, object address, object parameter = null, CancellationToken? cancellationToken = default(CancellationToken?), int timoeut = 300, int resendCount = 2)
        {
            // The parameter must be a boxed ushort. A boxed int throws on unboxing.
            var response = await ReadAsync(session, address, parameter == null ? (ushort)0 : (ushort)parameter, null, cancellationToken, timoeut, resendCount);
            return response;
        }

        public override async Task<ModbusResponse> ReadAsync(ITool tool)
        {
            var response = await ReadAsync(tool.OnwerDevice.Session, tool.OnwerDevice.Address.Value,tool.RegisterOffset,tool);
            return response;
        }
 
        public override async Task<ModbusResponse> WriteAsync(ISession session, object address, object data, object parameter = null, CancellationToken? cancellationToken = default(CancellationToken?), int timoeut = 300, int resendCount = 2)
        {
            var response = await WriteAsync(session, address, data, parameter == null ? (ushort)0 : (ushort)parameter, null, cancellationToken, timoeut, resendCount);
            return response;
        }

        public override async Task<ModbusResponse> WriteAsync(ITool tool , object data )
        {
            var response = await WriteAsync(tool.OnwerDevice.Session, tool.OnwerDevice.Address.Value, data, tool.RegisterOffset, tool);
            return response;
        }

        public async Task<ModbusResponse> WriteAsync(ISession session, object address, object data, ushort offset, ITool tool = null, CancellationToken? cancellationToken = default(CancellationToken?), int timoeut = 300, int resendCount = 2)
        {
            ModbusResponse response = null;
            var slaveAddress = (byte)(int)address;
            ushort registerAddress = (ushort)(offset | Register);
            var waCode = WriteCode;

            // With no configured code, the data type decides: int uses 06 and byte[] uses 10. For
            // any other type no case matches and no request is sent, but WriteDone still runs with
            // a null response.
            if (waCode == null)
            {
                if (data is int)
                    waCode = ModbusCode.WriteSingleReg06;
                else if (data is byte[])
                    waCode = ModbusCode.WriteMultipleRegs10;
            }

            // The hook runs after the write code is chosen, so the type it returns must suit that
            // code.
            if (GetWriteData != null)
                data = GetWriteData(tool, data);

            switch (waCode)
            {

                case ModbusCode.WriteSingleCoil05:
                    response = await ModbusClient.WriteSingleCoil05Async(session, slaveAddress, registerAddress, (ushort)(int)data, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.WriteMultipleRegs10:
                    var arr = data as byte[];
                    // The register count is half the byte length, rounded down. For example, 4
                    // bytes write 2 registers.
                    response = await ModbusClient.WriteMultipleRegs10Async(session, slaveAddress, registerAddress, (ushort)(arr.Length / 2), arr, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.WriteSingleReg06:
                    // Data must be a boxed int. Casting to ushort keeps the low 16 bits, so 65537
                    // is written as 1.
                    response = await ModbusClient.WriteSingleReg06Async(session, slaveAddress, registerAddress, (ushort)(int)data, cancellationToken, timoeut, resendCount);
                    break;
            }

            if (WriteDone != null)
                response = WriteDone(tool, data, response) as ModbusResponse;

            return response;
        }
    }
}
