/*
 * Models Modbus request and reply data and pulls the first valid reply frame out of a raw byte
 * buffer. Parse slides over the buffer one byte at a time and uses the function code at offset 1
 * to choose a shape test: IsRead, IsWrite or IsException. Each test checks the length and CRC and
 * reports where the frame ends. Parse then copies that frame and builds a ModbusResponse through
 * one of its three constructors. Each constructor sets Type and fills only the matching read,
 * write or exception object. Every two-byte field is read high byte first.
 */
using System;

namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Holds the fields of an outgoing write command; for multi-value writes, Data carries the raw
    /// payload bytes.
    /// </summary>
    public class ModbusWriteRequest : IModbusRequest
    {
        public byte Addr { get; set; }
        public byte Code { get; set; }
        public UInt16 Reg { get; set; }

        public bool IsSingle { get; set; }
        public UInt16 SingleData
        {
            get
            {
                // For Data {0x12, 0x34}, this yields 0x1234. A null or one-byte Data gives 0,
                // because the lifted comparison with a null length is false.
                if (Data?.Length >= 2)
                    return (UInt16)(Data[0] << 8 | Data[1]);
                return 0;
            }
        }
        public UInt16 Count { get; set; }

        public byte DataLength { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Payload of a read reply: ByteCount is the byte-count field from the frame, and Data holds
    /// the bytes that follow it.
    /// </summary>
    public class ModbusReadResponse
    {
        public byte ByteCount { get; private set; }

        public byte[] Data { get; set; }

        public UInt16 U16Data
        {
            get
            {
                // A single byte is returned as is. Otherwise only the first two bytes count, high
                // byte first, so Data {0x01, 0x02, 0x03} gives 0x0102.
                if (Data.Length == 1)
                    return Data[0];
                return (ushort)(Data[0] << 8 | Data[1]);
            }
        }

        public ModbusReadResponse(byte count, byte[] data)
        {
            ByteCount = count;

            Data = data;
        }
    }

    public class ModbusWriteResponse
    {

        public UInt16 Reg { get; private set; }
        public UInt16 Count { get; private set; }

        public UInt16 U16Data { get;  set; }

        public ModbusWriteResponse(UInt16 reg, UInt16 count, UInt16 u16data)
        {
            Reg = reg;
            Count = count;
            U16Data = u16data;
        }
    }

    public class ModbusExcptionResponse
    {
        public ModbusException Code { get; private set; }
        public string Text { get; private set; }
        public ModbusExcptionResponse(ModbusException excptionCode, string excptionText)
        {
            Code = excptionCode;
            Text = excptionText;
        }
    }

    /// <summary>
    /// One parsed reply. Type says which of ReadResp, WriteResp or ExceptionResp was filled; the
    /// other two stay null.
    /// </summary>
    public class ModbusResponse
    {
        public byte[] Frame { get; private set; }

        public ModbusResponseType Type { get; private set; }

        public byte Addr { get; set; }
        public byte Code { get; set; }

        private string _Describe;

        public ModbusReadResponse ReadResp { get; private set; }
        /// <summary>
        /// Read, Write and Exception are plain aliases of the *Resp properties. Callers should
        /// check Type before using them, since the ones that don't match are null.
        /// </summary>
        public ModbusReadResponse Read
        {
            get
            {
                return ReadResp;
            }
        }
        public ModbusWriteResponse WriteResp { get; private set; }
        public ModbusWriteResponse Write
        { 
            get
            {
                return WriteResp;
            }
        }
        public ModbusExcptionResponse ExceptionResp { get; private set; }

        public ModbusExcptionResponse Exception
        {
            get
            {
                return ExceptionResp;
            }
        }
        public string Describe
        {
            get
            {
                // An empty or null description falls back to the fixed unknown-reply text. An
                // exception reply with an empty name therefore still has something to show.
                if (!string.IsNullOrEmpty(_Describe))
                    return _Describe;
                return "未知应答";
            }
            set { _Describe = value; }
        }

        public ModbusResponse(byte addr, byte code, byte count, byte[] data, byte[] frame = null)
        {
            Type = ModbusResponseType.Read;
            Addr = addr;
            Code = code;

            Describe = "读成功";
            ReadResp = new ModbusReadResponse(count, data);
            // Frame is stored exactly as passed, so a read reply built without a frame keeps Frame
            // null. The exception constructor swaps null for an empty array.
            Frame = frame;
        }

        public ModbusResponse(byte addr, byte code, UInt16 reg, UInt16 count, UInt16 u16data, byte[] frame)
        {
            Type = ModbusResponseType.Write;

            Addr = addr;
            Code = code;

            Describe = "写成功";
            WriteResp = new ModbusWriteResponse(reg, count, u16data);
            Frame = frame;
        }

        public ModbusResponse(byte addr, byte code, ModbusException expCode, string expText, byte[] frame = null)
        {
            Type = ModbusResponseType.Exception;

            Addr = addr;
            Code = code;

            Describe = expText;
            ExceptionResp = new ModbusExcptionResponse(expCode, expText);
            Frame = frame == null ?  new byte[] { } : frame;
        }

        /// <summary>
        /// Checks for a read reply laid out as address, code, byte count, then count data bytes and
        /// a 2-byte CRC. Like the other Is* methods, it treats length as the absolute end position
        /// in buffer, not a count from startIndex.
        /// </summary>
        public static bool IsRead(byte[] buffer, int startIndex, int length, out int endIndex)
        {
            //最后2个字节为crc
            byte count = buffer[startIndex + 2];
            // The frame needs 3 + count + 2 bytes from startIndex. With startIndex 0 and count 4,
            // length must be at least 9; the CRC covers bytes 0–6 and is read from bytes 7–8. The
            // method then returns endIndex 9.
            if (count <= (length - 5 - startIndex))
            {
                endIndex = count + 3 + startIndex;
                UInt16 calcCrc = ModbusProtocol.crc16(buffer, startIndex, count + 3);
                // The received CRC is assembled with the byte at endIndex as the high byte. It
                // must match the byte order that ModbusProtocol's CRC helpers return, or no frame
                // ever passes.
                UInt16 recvCrc = (UInt16)(buffer[endIndex] << 8 | buffer[endIndex + 1]);

                if (calcCrc == recvCrc)
                {
                    endIndex = endIndex + 2;
                    return true;
                }
            }
            // Whether the check fails on length or on CRC, endIndex comes back as 0.
            endIndex = 0;
            return false;
        }

        /// <summary>
        /// A write echo is always 8 bytes: address, code, a 2-byte register, a 2-byte value or
        /// count, and a 2-byte CRC over the first 6 bytes.
        /// </summary>
        public static bool IsWrite(byte[] buffer, int startIndex, int length, out int endIndex)
        {
            if (length - startIndex >= 8)
            {
                endIndex = startIndex + 6;
                UInt16 calcCrc = ModbusProtocol.CalcCrc(buffer, startIndex, 6);
                UInt16 recvCrc = (UInt16)(buffer[endIndex] << 8 | buffer[endIndex + 1]);

                if (calcCrc == recvCrc)
                {
                    endIndex = endIndex + 2;
                    return true;
                }
            }
            endIndex = 0;
            return false;
        }

        /// <summary>
        /// An exception reply is 5 bytes: address, code, exception code, and a CRC over the first 3
        /// bytes. endIndex is set to 0 up front, so every failure path leaves it at 0.
        /// </summary>
        public static bool IsException(byte[] buffer, int startIndex, int length, out int endIndex)
        {
            endIndex = 0;
            if (length - startIndex >= 5)
            {
                UInt16 calcCrc = ModbusProtocol.CalcCrc(buffer, startIndex, 3);
                UInt16 recvCrc = (UInt16)(buffer[startIndex + 3] << 8 | buffer[startIndex + 3 + 1]);

                if (calcCrc == recvCrc)
                {
                    endIndex = startIndex + 5;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first frame, from startIndex on, that passes its shape and CRC test, or null
        /// if there is none. Any bytes before that frame are skipped, because a failed match just
        /// moves i on by one.
        /// </summary>
        public static ModbusResponse Parse(byte[] buffer, int startIndex, int length)
        {
            // The shortest frame, an error reply, is 5 bytes, so the scan stops where fewer remain
            // and the code byte at i + 1 and the Is* checks stay inside length.
            for (int i = startIndex; i <= length - 5; i++)
            {
                
                int endIndex;
                // A code byte that matches no case leaves the switch with nothing done, so the
                // scan moves on to the next offset.
                switch ((ModbusCode)buffer[i + 1])
                {
                    //对于异常码80+FC字节
                    case ModbusCode.ReadCoilStatusExp:  //01异常
                    case ModbusCode.ReadInputStatusExp:  //02异常
                    case ModbusCode.ReadHoldingRegsExp83:  //03异常
                    case ModbusCode.ReadInputRegsExp: //04异常
                    case ModbusCode.WriteSingleCoilExp:  //05异常
                    case ModbusCode.WriteSingleRegExp86:  //06异常
                    case ModbusCode.WriteMultipleCoilsExp:  //15异常
                    case ModbusCode.WriteMultipleRegsExp90:  //16异常
                    case ModbusCode.ReadFileRecordExp:  //20异常
                    case ModbusCode.WriteFileRecordExp:  //21异常
                    case ModbusCode.MaskWriteRegExp:  //22异常
                    case ModbusCode.ReadWriteMultipleRegsExp: //23异常
                        if (IsException(buffer, i, length, out endIndex))
                        {
                            byte[] frame = new byte[endIndex - i];
                            System.Array.Copy(buffer, i, frame, 0, frame.Length);
                            // The exception code at offset 2 is cast to ModbusException. Its name
                            // from ModbusProtocol.GetErrorInfo becomes both Describe and the
                            // exception text.
                            return new ModbusResponse(buffer[i], buffer[i + 1], (ModbusException)buffer[i + 2], ModbusProtocol.GetErrorInfo(buffer[i + 2]).Name, frame);

                        }
                        break;
                    // Coil-status data is copied in one block from just after the byte-count
                    // field. The loop in the next branch copies the same range byte by byte, so
                    // both branches give the same result.
                    case ModbusCode.ReadCoilStatus01:
                        if (IsRead(buffer, i, length, out endIndex))
                        {
                            int index = i;
                            byte addr = buffer[index++];
                            byte code = buffer[index++];
                            byte cnt = buffer[index++];
                            byte[] dat = new byte[cnt];

                            byte[] frame = new byte[endIndex - i];
                            System.Array.Copy(buffer, index, dat, 0, dat.Length);
                            System.Array.Copy(buffer, i, frame, 0, frame.Length); 

                            return new ModbusResponse(addr, code, cnt, dat, frame);
                        }
                        break;
                    case ModbusCode.ReadInputStatus:
                    case ModbusCode.ReadHoldRegs03:
                    case ModbusCode.ReadInputRegs04:
                        if (IsRead(buffer, i, length, out endIndex))
                        {
                            int index = i;
                            byte addr = buffer[index++];
                            byte code = buffer[index++];
                            byte cnt = buffer[index++];
                            byte[] dat = new byte[cnt];

                            for (int j = 0; j < cnt; j++)
                            {
                                dat[j] = buffer[index++];
                            }

                            byte[] frame = new byte[endIndex - i];
                            System.Array.Copy(buffer, i, frame, 0, frame.Length); 

                            return new ModbusResponse(addr, code, cnt, dat, frame);
                        }
                        break;
                    case ModbusCode.WriteSingleCoil05:
                    case ModbusCode.WriteSingleReg06:
                        {
                            if (IsWrite(buffer, i, length, out endIndex))
                            {
                                int index = i;
                                byte addr = buffer[index++];
                                byte code = buffer[index++];
                                UInt16 reg = (UInt16)(buffer[index++] << 8);
                                reg |= buffer[index++];
                                UInt16 dat = (UInt16)(buffer[index++] << 8);
                                dat |= buffer[index++];

                                byte[] frame = new byte[endIndex - i];
                                System.Array.Copy(buffer, i, frame, 0, frame.Length); 

                                // A single write echoes the register and the written value, so the
                                // response records a count of 1 with that value as U16Data.
                                return new ModbusResponse(addr, code, reg, 1, dat, frame);
                            }
                            break;
                        }
                    case ModbusCode.WriteMultipleCoils:
                    case ModbusCode.WriteMultipleRegs10:
                        if (IsWrite(buffer, i, length, out endIndex))
                        {
                            int index = i;
                            byte addr = buffer[index++];
                            byte code = buffer[index++];
                            UInt16 reg = (UInt16)(buffer[index++] << 8);
                            reg |= buffer[index++];
                            UInt16 cnt = (UInt16)(buffer[index++] << 8);
                            cnt |= buffer[index++];

                            byte[] frame = new byte[endIndex - i];
                            System.Array.Copy(buffer, i, frame, 0, frame.Length); 

                            // A multiple write echoes the start register and the quantity written,
                            // with no data value, so U16Data is 0 and cnt carries the quantity.
                            return new ModbusResponse(addr, code, reg, cnt, 0, frame);
                        }
                        break;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Plain holder pairing an exception code with a short name and a longer meaning text.
    /// </summary>
    public class MdobusErrorInfo
    {
        public byte Code;
        public string Name;
        public string Meaning;
    }
}
