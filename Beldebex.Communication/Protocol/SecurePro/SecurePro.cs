/*
 * Builds SecurePro frames and runs one request/response exchange over an ISession. Pack writes a
 * six-byte header, the payload and a CRC. PackTransModbusRequest wraps a Modbus frame under
 * function Tarns, and WriteTransModbusAsync passes it to SendAsync. SendAsync holds the session
 * lock for the whole exchange, resends when no reply comes, and returns the first reply that
 * SecureProResponse.ParseTransModbus accepts.
 */
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Beldebex.Communication.Protocol.SecurePro
{
    /// <summary>
    /// SecurePro协议。
    /// </summary>
    public sealed class SecurePro
    {
        /// <summary>
        /// 封装数据。
        /// </summary>
        /// <param name="address">设备地址。</param>
        /// <param name="sequenceNumber">序列号。</param>
        /// <param name="flag">控制标志。</param>
        /// <param name="func">操作功能码。</param>
        /// <param name="data">数据。</param>
        public static byte[] Pack(byte address, byte sequenceNumber, SecureProFlag flag, SecureProFunc func, List<byte> data)
        {
            if (data == null || data.Count <= 0)
                return new byte[0];

            // 添加帧地址，序列号、标志位、状态码、数据长度、数据。
            var buf = new List<byte>() { address, sequenceNumber, (byte)flag, (byte)func, (byte)(data.Count >> 8), (byte)(data.Count) };
            buf.AddRange(data);
            // The CRC covers header and payload and is appended high byte first, the layout
            // SecureProResponse.Parse reads back.
            var crc = ModbusProtocol.CalcCrc(buf.ToArray(), 0, buf.Count);
            buf.Add((byte)(crc >> 8));
            buf.Add((byte)crc);

            return buf.ToArray();
        }

        /// <summary>
        /// 封装透传命令数据。
        /// </summary>
        /// <param name="address">设备地址。</param>
        /// <param name="sequenceNumber">序列号。</param>
        /// <param name="flag">控制标志。</param>
        /// <param name="modbusFrame">Modbus数据。</param>
        public static byte[] PackTransModbusRequest(byte address, byte sequenceNumber, SecureProFlag flag, List<byte> modbusFrame)
        {
            // Prepends a 0 byte, the value of SecureProTransType.Modbus, to the caller's own list,
            // so the list passed in comes back one byte longer.
            modbusFrame.Insert(0, 0);
            return Pack(address, sequenceNumber, flag, SecureProFunc.Tarns, modbusFrame);
        }

        /// <summary>
        /// 异步写透传命令。
        /// </summary>
        /// <param name="session">发送会话。</param>
        /// <param name="address">设备地址。</param>
        /// <param name="sequenceNumber">序列号。</param>
        /// <param name="flag">控制标志。</param>
        /// <param name="modbusFrame">Modbus对象。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        /// <param name="timeout">响应超时。</param>
        /// <param name="resendCount">重发次数1-255。</param>
        public static async Task<SecureProResponse> WriteTransModbusAsync(ISession session, byte address, byte sequenceNumber, SecureProFlag flag, List<byte> modbusFrame, CancellationToken? cancellationToken = null, int timeout = 300, int resendCount = 2)
        {
            var frame = PackTransModbusRequest(address, sequenceNumber, flag, modbusFrame);
            return await SendAsync(session, frame, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// 异步发送SecurePro请求。
        /// </summary>
        /// <param name="session">发送会话。</param>
        /// <param name="data">数据。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        /// <param name="timeout">响应超时。</param>
        /// <param name="resendCount">重发次数1-255。</param>
        public static async Task<SecureProResponse> SendAsync(ISession session, byte[] data, CancellationToken? cancellationToken = null, int timeout = 500, int resendCount = 2)
        {
            int offset;
            var buffer = new byte[384];
            // resendCount counts resends, so the default 2 gives three sends, each with a full
            // timeout.
            resendCount++;
            if (session == null || !session.IsOpen)
                throw new Exception(session == null ? "会话为空。" : "会话被关闭。");

            try
            {
                // 等待会话空闲
                await session.LockAsync();

                // 清空会话接收缓冲区
                await session.ReceiveAsync(0, buffer, 0, buffer.Length, cancellationToken, 10);

                // Each pass sends the same frame again and restarts both the clock and the fill
                // level of the buffer.
                for (int i = 0; i < resendCount; i++)
                {
                    // 发送SecurePro数据
                    offset = 0;
                    await session.SendAsync(0, data, 0, data.Length, cancellationToken);

                    // 等待响应
                    int dt = 0;
                    int startTime = Environment.TickCount;

                    int length = 0;
                    while (dt < timeout)
                    {
                        // Reads append at the fill level and are bounded by the time left, so a
                        // reply split across several reads is reassembled before parsing.
                        var recvLen = await session.ReceiveAsync(0, buffer, length, buffer.Length - length, cancellationToken, timeout - dt);
                        if (recvLen > 0)
                        {
                            length += recvLen;
                            Console.WriteLine(BitConverter.ToString(buffer).Replace("-", " "));
                            Console.WriteLine("len " + length);

                            // data[0] is the request's address byte, so only replies from that
                            // device match; a null result means the reply is still incomplete or
                            // was rejected, and reading goes on until the time runs out.
                            var response = SecureProResponse.ParseTransModbus(data[0], buffer, offset, length, out offset, out var modbusResponse);
                            if (response != null)
                                return response;
                        }

                        dt = Environment.TickCount - startTime;
                    }
                }
            }
            finally
            {
                // Released on every exit, including a successful return and exceptions from send
                // or receive.
                session.UnLock();
            }

            // Reached only when no attempt produced a parsed reply in time.
            throw new TimeoutException("请求超时。");
        }
    }
}
