/*
 * Builds Modbus RTU request frames, computes their CRC-16, looks up texts for exception codes and
 * hands response extraction to ModbusResponse.Parse. A static table maps each exception code byte
 * to its info. The static constructor fills it once before any lookup, and GetErrorInfo falls back
 * to a fresh entry for codes not in it. packet appends the CRC from CalcCrc, whose byte-swapped
 * result lets the frame write the high byte first while the CRC's low byte still goes out first.
 */
using System;
using System.Collections.Generic;

namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Modbus RTU协议：组帧、CRC、应答提取与异常码信息。
    /// </summary>
    public static class ModbusProtocol
    {
        private static readonly Dictionary<byte, MdobusErrorInfo> _ErrorInfos = new Dictionary<byte, MdobusErrorInfo>();

        static ModbusProtocol()
        {
            AddErrorInfo(ModbusException.None, "无错误", "无错误。");
            AddErrorInfo(ModbusException.IllegalFuntion, "非法功能", "非法功能或功能码不可用。");
            AddErrorInfo(ModbusException.IllegalDataAddress, "非法数据地址", "指定的数据地址在设备上不可用或该操作不对该数据地址执行。");
            AddErrorInfo(ModbusException.IllegalDataValue, "非法数据值", "指定的数据值不可用。");
            AddErrorInfo(ModbusException.SlaveDeviceFault, "从设备故障", "从设备认可，但当前无法处理。");
            AddErrorInfo(ModbusException.Comifrm, "确认", "确认。");
            AddErrorInfo(ModbusException.SlaveDeviceBusy, "从设备忙", "从设备正处于执行命令的过程中。");
            AddErrorInfo(ModbusException.StoreParityError, "存储奇偶性错误", "存储奇偶性错误。");
            AddErrorInfo(ModbusException.UnavailableGatewayPath, "网关路径不可用", "通常表示网关问题。");
            AddErrorInfo(ModbusException.GatewayTargetDeviceResponseFail, "网关目标设备响应失败", "由网关发出的表示无法响应的信号。");
        }

        private static void AddErrorInfo(ModbusException code, string name, string meaning)
        {
            // The indexer overwrites, so a code added twice keeps its last texts.
            _ErrorInfos[(byte)code] = new MdobusErrorInfo { Code = (byte)code, Name = name, Meaning = meaning };
        }

        /// <summary>
        /// 获取异常码信息，表中没有的异常码返回"未知异常"。
        /// </summary>
        public static MdobusErrorInfo GetErrorInfo(byte code)
        {
            if (_ErrorInfos.TryGetValue(code, out var info))
                return info;
            // Unlisted codes get a new object on each call, named with two upper-case hex digits,
            // e.g. 0x0C gives 0C.
            return new MdobusErrorInfo { Code = code, Name = string.Format("未知异常 {0:X02}", code), Meaning = "未知异常。" };
        }

        /// <summary>
        /// CRC-16/MODBUS，先发送的字节在高8位：01 03 00 00 00 01 得 0x840A。
        /// </summary>
        public static UInt16 CalcCrc(byte[] buffer, int offset, int length)
        {
            UInt16 crc = 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= buffer[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) != 0 ? (UInt16)((crc >> 1) ^ 0xA001) : (UInt16)(crc >> 1);
            }
            // Swaps the register's bytes: for 01 03 00 00 00 01 the register ends at 0x0A84 and
            // the result is 0x840A, so packet writes 84 and then 0A.
            return (UInt16)(crc << 8 | crc >> 8);
        }

        /// <summary>
        /// 同CalcCrc。
        /// </summary>
        public static UInt16 crc16(byte[] buffer, int offset, int length)
        {
            return CalcCrc(buffer, offset, length);
        }

        /// <summary>
        /// 组Modbus RTU帧。读与单写：cnt为2，data为2字节值；0x10：cnt为寄存器数，data为寄存器值。
        /// </summary>
        public static byte[] packet(byte addr, ModbusCode code, UInt16 reg, UInt16 cnt, byte[] data)
        {
            var frame = new List<byte>() { addr, (byte)code, (byte)(reg >> 8), (byte)reg };
            // Only WriteMultipleRegs10 carries a register count and a byte count; for other codes
            // data follows the register address directly, so it must hold the 2-byte count or
            // value.
            if (code == ModbusCode.WriteMultipleRegs10)
            {
                frame.Add((byte)(cnt >> 8));
                frame.Add((byte)cnt);
                // The byte count is data.Length cast to a byte, so data must stay within 255
                // bytes.
                frame.Add((byte)data.Length);
            }
            frame.AddRange(data);
            // The CRC covers every byte added so far, so it must be computed after all other bytes
            // are in.
            UInt16 crc = CalcCrc(frame.ToArray(), 0, frame.Count);
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);
            return frame.ToArray();
        }

        /// <summary>
        /// 从缓冲区提取第一个完整应答。
        /// </summary>
        public static bool ExtractResponse(byte[] buffer, int start, int length, out ModbusResponse r)
        {
            r = ModbusResponse.Parse(buffer, start, length);
            return r != null;
        }
    }
}
