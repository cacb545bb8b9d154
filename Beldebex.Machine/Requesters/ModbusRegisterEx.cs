/*
 * Describes one Modbus register block on a device and carries out its reads and writes through
 * ModbusClient, with ReadCode and WriteCode choosing the function code. Every setter raises
 * PropertyChanged, and the derived values IsReadable, IsWritable and Length are announced along
 * with the values they depend on. The public ReadAsync and WriteAsync overloads take either an
 * explicit session and address or a tool whose owner device supplies them. All of them funnel into
 * the offset-taking methods, which add the offset to Register. The ReadDone, GetWriteData and
 * WriteDone hooks, when set, can replace the data and replies around each call.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;

namespace Beldebex.Machine.Requesters
{
    public class ModbusRegisterEx : Request, ICloneable, INotifyPropertyChanged
    {
        private string _Name;
        private ushort _Register;
        private ushort _Offset;
        private ushort _Count;
        private ModbusCode? _ReadCode = ModbusCode.ReadHoldRegs03;
        private ModbusCode? _WriteCode = ModbusCode.WriteSingleReg06;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Readable means ReadCode is non-null. Setting it true always resets ReadCode to 03,
        /// replacing an 04 or 01 code, and setting it false clears it.
        /// </summary>
        public override bool IsReadable
        {
            get
            {
                return ReadCode.HasValue;
            }
            set
            {
                if (value)
                    ReadCode = ModbusCode.ReadHoldRegs03;
                else
                    ReadCode = null;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsReadable"));
            }
        }
        /// <summary>
        /// Writable means WriteCode is non-null. Setting it true picks 06 when Count is 1 and 10
        /// otherwise (Count 0 also gets 10), replacing a coil 05 code, and setting it false clears
        /// it.
        /// </summary>
        public override bool IsWritable
        {
            get
            {
                return WriteCode.HasValue;
            }
            set
            {
                if (value)
                    WriteCode = Count == 1 ? ModbusCode.WriteSingleReg06 : ModbusCode.WriteMultipleRegs10;
                else
                    WriteCode = null;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsWritable"));
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }
        public ushort Register
        {
            get { return _Register; }
            set
            {
                _Register = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Register"));
            }
        }
        public ushort Offset
        {
            get { return _Offset; }
            set
            {
                _Offset = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Offset"));
            }
        }
        /// <summary>
        /// Byte length of the block, at two bytes per register: Count 3 gives 6. It is computed in
        /// int, so Count 65535 gives 131070 without wrapping.
        /// </summary>
        public int Length
        {
            get { return Count * 2; }
        }
        public ushort Count
        {
            get { return _Count; }
            set
            {
                _Count = value;
                // Re-applies the current IsWritable state so a register write code follows the new
                // Count: a one-register block gets 06 and any other count gets 10. A coil write
                // (05) is kept.
                if (WriteCode != ModbusCode.WriteSingleCoil05)
                    IsWritable = IsWritable;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
                // Length derives from Count, so listeners are told that it changed too.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Length"));
            }
        }
        public ModbusCode? ReadCode
        {
            get { return _ReadCode; }
            set
            {
                _ReadCode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReadCode"));
                // IsReadable is derived from ReadCode, so it is announced together with it.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsReadable"));
            }
        }
        public ModbusCode? WriteCode
        {
            get { return _WriteCode; }
            set
            {
                _WriteCode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WriteCode"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsWritable"));
            }
        }
        /// <summary>
        /// With the defaults, count 1 keeps WriteCode 06, while count 4 ends with WriteCode 10.
        /// </summary>
        public ModbusRegisterEx(string name, ushort register, ModbusCode? readCode = ModbusCode.ReadHoldRegs03, ModbusCode? writeCode = ModbusCode.WriteSingleReg06, ushort count = 1)
        {
            Name = name;
            Register = register;
            ReadCode = readCode;
            WriteCode = writeCode;
            // Count is set last, so the rule above overrides a non-null register writeCode argument.
            Count = count;
        }
        /// <summary>
        /// Builds the copy through the constructor, so the copy's write code passes through the
        /// same Count rule.
        /// </summary>
        public object Clone()
        {
            return new ModbusRegisterEx(Name, Register, ReadCode, WriteCode, Count);
        }
        /// <summary>
        /// Assigns onto an existing instance so that its PropertyChanged subscribers are notified.
        /// Count goes last so the target's write code is re-derived after WriteCode is copied.
        /// </summary>
        public void CopyTo(ModbusRegisterEx register)
        {
            register.Name = Name;
            register.Register = Register;
            register.ReadCode = ReadCode;
            register.WriteCode = WriteCode;
            register.Count = Count;
        }
        /// <summary>
        /// Shared read path. The tool is only passed through to ReadDone and is null when the
        /// caller gave a session directly.
        /// </summary>
        private async Task<ModbusResponse> ReadAsync(ISession session, object address, ushort offset
            , ITool tool = null, CancellationToken? cancellationToken = null, int timoeut = 300, int resendCount = 2)
        {
            ModbusResponse response = null;
            // The address must be a boxed int, because unboxing it as any other type throws. In
            // the default unchecked context, values above 255 keep only the low byte, so 300
            // becomes 44.
            byte addr = (byte)(int)address;
            // The offset is added to the register: 0x0010 with offset 0x0100 gives 0x0110, and
            // 0x0003 with 0x0001 gives 0x0004.
            ushort reg = (ushort)(offset + Register);
            // The default branch also takes a null ReadCode and any code not listed below, so
            // those cases read holding registers with 03.
            switch (ReadCode)
            {
                default:
                    response = await ModbusClient.ReadHoldRegs03Async(session, addr, reg, Count, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.ReadInputRegs04:
                    response = await ModbusClient.ReadInputRegs04Async(session, addr, reg, Count, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.ReadCoilStatus01:
                    response = await ModbusClient.ReadCoilStatus01Async(session, addr, reg, Count, cancellationToken, timoeut, resendCount);
                    break;
                // None sends nothing: the ReadDone hook makes the reply.
                case ModbusCode.None:
                    break;
            }
            // ReadDone sees the raw reply, which is null for None, and its result replaces it. A
            // result that is not a ModbusResponse becomes null through the as cast.
            if (ReadDone != null)
            {
                response = ReadDone(tool, response) as ModbusResponse;
            }
            return response;
        }
        public override async Task<ModbusResponse> ReadAsync(ISession session, object address, object parameter = null, CancellationToken? cancellationToken = null
            , int timoeut = 300, int resendCount = 2)
        {
            // The parameter carries the offset and must be a boxed ushort to unbox; null means
            // offset 0.
            return await ReadAsync(session, address, parameter == null ? (ushort)0 : (ushort)parameter
                , null, cancellationToken, timoeut, resendCount);
        }
        public override async Task<ModbusResponse> ReadAsync(ITool tool)
        {
            // The session, slave address and offset all come from the tool and its owner device,
            // with the default timeout and resend count. The tool is passed on so the hooks
            // receive it.
            return await ReadAsync(tool.OnwerDevice.Session, tool.OnwerDevice.Address.Value, tool.RegisterOffset, tool);
        }
        public override async Task<ModbusResponse> WriteAsync(ISession session, object address, object data, object parameter = null, CancellationToken? cancellationToken = null
            , int timoeut = 300, int resendCount = 2)
        {
            return await WriteAsync(session, address, data, parameter == null ? (ushort)0 : (ushort)parameter
                , null, cancellationToken, timoeut, resendCount);
        }
        public override async Task<ModbusResponse> WriteAsync(ITool tool, object data)
        {
            // Same sourcing as the tool-based read, with the data passed through unchanged to the
            // shared write path.
            return await WriteAsync(tool.OnwerDevice.Session, tool.OnwerDevice.Address.Value, data, tool.RegisterOffset, tool);
        }
        public async Task<ModbusResponse> WriteAsync(ISession session, object address, object data, ushort offset
            , ITool tool = null, CancellationToken? cancellationToken = null, int timoeut = 300, int resendCount = 2)
        {
            ModbusResponse response = null;
            byte addr = (byte)(int)address;
            ushort reg = (ushort)(offset + Register);
            // Copied into a local so the inferred code below never changes the WriteCode property.
            ModbusCode? writeCode = WriteCode;

            // Without a WriteCode, the code is inferred from the caller's data before GetWriteData
            // runs. An int gives 06, a byte[] gives 10, and any other type leaves it null, so no
            // case below matches and no request is sent.
            if (!writeCode.HasValue)
            {
                //自动匹配
                if (data is int)
                {
                    writeCode = ModbusCode.WriteSingleReg06;
                }
                else if (data is byte[])
                {
                    writeCode = ModbusCode.WriteMultipleRegs10;
                }
            }
            if (GetWriteData != null)
            {
                // The transformed data must suit the chosen code: a boxed int for 06 and 05, and a
                // byte[] for 10.
                data = GetWriteData(tool, data);
            }
            switch (writeCode)
            {
                case ModbusCode.WriteSingleReg06:
                    response = await ModbusClient.WriteSingleReg06Async(session, addr, reg, (ushort)(int)data, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.WriteMultipleRegs10:
                    byte[] bytes = data as byte[];
                    // The register count comes from the byte array, not from Count: 6 bytes give 3
                    // registers, and an odd 5 bytes gives 2.
                    response = await ModbusClient.WriteMultipleRegs10Async(session, addr, reg, (ushort)(bytes.Length / 2), bytes, cancellationToken, timoeut, resendCount);
                    break;
                case ModbusCode.WriteSingleCoil05:
                    response = await ModbusClient.WriteSingleCoil05Async(session, addr, reg, (ushort)(int)data, cancellationToken, timoeut, resendCount);
                    break;
            }
            if (WriteDone != null)
            {
                // WriteDone receives the transformed data and the reply, which is null when no
                // case matched, and its result replaces the reply. A result that is not a
                // ModbusResponse becomes null.
                response = WriteDone(tool, data, response) as ModbusResponse;
            }
            return response;
        }
    }
}
