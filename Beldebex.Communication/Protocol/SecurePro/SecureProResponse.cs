/*
 * Finds SecurePro reply frames in a receive buffer and exposes their header fields. Parse scans
 * for the expected address and checks the response flag, the Tarns function, completeness and the
 * CRC. It then copies a matching frame into a new object. ParseTransModbus has
 * ModbusProtocol.ExtractResponse decode the payload from DataIndex onward and stores the result.
 * The header properties read and write the copied Frame bytes directly.
 */
using Beldebex.Communication.Protocol.Modbus;
using System;

namespace Beldebex.Communication.Protocol.SecurePro
{
    /// <summary>
    /// SecurePro响应。
    /// </summary>
    public sealed class SecureProResponse
    {
        /// <summary>
        /// SecurePro数据帧数据。
        /// </summary>
        public byte[] Frame { get; private set; }
        /// <summary>
        /// 设备地址。
        /// </summary>
        public byte Address { get { return Frame[0]; } private set { Frame[0] = value; } }
        /// <summary>
        /// 控制标志。
        /// </summary>
        public SecureProFlag Flag { get { return (SecureProFlag)Frame[2]; } private set { Frame[2] = (byte)value; } }
        /// <summary>
        /// 帧流水号。
        /// </summary>
        public byte SequenceNumber { get { return Frame[1]; } private set { Frame[1] = value; } }
        /// <summary>
        /// 操作功能码。
        /// </summary>
        public SecureProFunc Func { get { return (SecureProFunc)Frame[3]; } private set { Frame[3] = (byte)value; } }
        /// <summary>
        /// 数据段长度。
        /// </summary>
        public ushort Length { get { return (ushort)(Frame[4] << 8 | Frame[5]); } private set { Frame[4] = (byte)(value >> 8); Frame[5] = (byte)value; } }
        /// <summary>
        /// Modbus响应对象。
        /// </summary>
        public ModbusResponse ModbusResponse { get; private set; }
        /// <summary>
        /// CRC计算结果。
        /// </summary>
        public ushort Crc { get { if (Frame.Length >= 6 + Length + 2) return (ushort)((Frame[6 + Length] << 8) | Frame[6 + Length + 1]); return 0; } }
        /// <summary>
        /// 数据段起始索引。
        /// </summary>
        public readonly int DataIndex = 6;
        /// <summary>
        /// 透传Modbus数据。
        /// </summary>
        public byte[] TransModbusFrame;

        /// <summary>
        /// Copies frameLength bytes so the response no longer depends on the receive buffer, which
        /// SendAsync keeps filling on later reads.
        /// </summary>
        private SecureProResponse(byte[] buffer, int startIndex, int frameLength)
        {
            var frame = new byte[frameLength];
            Array.Copy(buffer, startIndex, frame, 0, frame.Length);
            Frame = frame;
        }

        /// <summary>
        /// 解析SecurePro响应。
        /// </summary>
        /// <param name="address">设备地址。</param>
        /// <param name="buffer">数据缓冲。</param>
        /// <param name="startIndex">缓冲区起始索引。</param>
        /// <param name="length">缓冲区数据长度。</param>
        /// <param name="endIndex">解析数据的结束索引。</param>
        public static SecureProResponse Parse(byte address, byte[] buffer, int startIndex, int length, out int endIndex)
        {
            // endIndex stays 0 when nothing is found, and is moved one past any start byte whose
            // CRC fails.
            endIndex = 0;
            // length is used as an end index into buffer, not as a count from startIndex.
            for (int i = startIndex; i < length; i++)
            {
                // 地址 序列号 标志 功能 长度H 长度L 数据 CRC H CRC L
                if (buffer[i] == address)
                {
                    // 帧头未接收完整
                    if (i + 6 > length || i + 6 > buffer.Length)
                        break;

                    // Only frames with the 0x80 response bit set and function Tarns are taken; a
                    // matching address byte with any other flag or function is skipped as ordinary
                    // data.
                    if ((buffer[i + 2] & (byte)SecureProFlag.Repsonse) != 0 && buffer[i + 3] == (byte)SecureProFunc.Tarns)
                    {
                        var dataLength = (ushort)(buffer[i + 4] << 8 | buffer[i + 5]);
                        var frameLen = 6 + dataLength;
                        // frameEnd is one past the CRC; a start at i = 2 with data length 5 gives
                        // 2 + 6 + 5 + 2 = 15, so at least 15 bytes must be present, otherwise
                        // scanning moves on to later bytes.
                        var frameEnd = i + frameLen + 2;
                        if (frameEnd <= length && frameEnd <= buffer.Length)
                        {
                            var crc = (ushort)(buffer[i + 6 + dataLength] << 8 | buffer[i + 6 + dataLength + 1]);
                            // The CRC is checked over header and data, the same span Pack covers,
                            // and a mismatch means this address byte was not a real frame start.
                            var calcCrc = ModbusProtocol.CalcCrc(buffer, i, 6 + dataLength);
                            if (crc != calcCrc)
                            {
                                endIndex = i + 1;
                                continue;
                            }

                            // endIndex points one past the accepted frame's CRC.
                            endIndex = frameEnd;
                            return new SecureProResponse(buffer, i, 6 + dataLength + 2);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 解析透传命令SecurePro响应。
        /// </summary>
        /// <param name="address">设备地址。</param>
        /// <param name="buffer">数据缓冲。</param>
        /// <param name="startIndex">缓冲区起始索引。</param>
        /// <param name="length">缓冲区数据长度。</param>
        /// <param name="endIndex">解析数据的结束索引。</param>
        /// <param name="modbusResponse">Modbus响应。</param>
        public static SecureProResponse ParseTransModbus(byte address, byte[] buffer, int startIndex, int length, out int endIndex, out ModbusResponse modbusResponse)
        {
            var response = Parse(address, buffer, startIndex, length, out endIndex);
            if (response != null)
            {
                // The Modbus part is decoded from index 6 of the copied frame up to its end, so
                // the range passed includes the two trailing CRC bytes.
                ModbusProtocol.ExtractResponse(response.Frame, response.DataIndex, response.Frame.Length, out modbusResponse);
                response.ModbusResponse = modbusResponse;
                return response;
            }

            // Both outputs are null when no complete, valid reply was found.
            modbusResponse = null;
            return null;
        }
    }
}
