/*
 * Builds Modbus request frames for function codes 0x01, 0x03, 0x04, 0x05, 0x06 and 0x10, sends
 * them over an ISession and waits for a reply that matches the request. Each operation has three
 * parts: a Packet method that encodes the arguments through ModbusProtocol.packet, a blocking
 * wrapper that passes the frame to Send, and an async wrapper that passes it to SendAsync. Send
 * and SendAsync read the address, function code, register and count back from the frame's first
 * six bytes. They hold the session lock, read once for 10 ms into the receive buffer, then send
 * and parse replies until one passes their checks, making up to resendCount extra attempts.
 * Session problems, exceptions during the exchange and timeouts come back as ModbusResponse
 * values. Only SendAsync reports rejected replies and timeouts through the shared static
 * ErrorHappened handler.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Communication.Sessions;
using Beldebex.Language;

namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Has only static members, so the one piece of state shared between callers is ErrorHappened.
    /// Exchanges on the same session are kept apart only by the session lock taken in Send and
    /// SendAsync.
    /// </summary>
    public class ModbusClient
    {
		/// <summary>
		/// This is a plain public static field, not an event, so assigning it with = replaces every
		/// handler already attached. Handlers receive a null sender. Only SendAsync raises it: once
		/// per rejected or exception reply, and once on timeout.
		/// </summary>
		public static EventHandler<ModbusErrorHappenedArgs> ErrorHappened;

		/// <summary>
		/// Looks up a localized message by key. Every caller falls back to a built-in Chinese text
		/// with ?? when this yields null, so a missing translation still produces a message.
		/// </summary>
		public static string GetStringValue(object key)
		{
			return LanguageManager.GetStringValueForCurrent(key);
		}

        /// <summary>
        /// 组读线圈状态指令帧
        /// </summary>
        /// <param name="addr">设备地址</param>
        /// <param name="coil">线圈地址</param>
        /// <param name="cnt">线圈个数</param>
        /// <returns></returns>
        public static byte[] PacketReadCoilStatus01(byte addr, UInt16 coil, UInt16 cnt)
        {
                                //                     功能码  线圈   线圈数
            return ModbusProtocol.packet(addr, ModbusCode.ReadCoilStatus01, coil, 0x02, new byte[] { (byte)(cnt >> 8), (byte)(cnt) });
        }

        /// <summary>
        /// 线圈状态读(0x01)
        /// </summary>
        public static ModbusResponse ReadCoilStatus01(ISession session, byte addr, UInt16 coil, UInt16 cnt, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Send reads bytes 0 to 5 of this frame back as address, code, register and count to
            // validate the reply. The count is encoded high byte first, so 10 coils become 0x00,
            // 0x0A.
            byte[] data = PacketReadCoilStatus01(addr, coil, cnt);
            // With the defaults (timeout 300 ms, resendCount 2) there are up to three
            // transmissions, each waiting up to 300 ms. A silent device therefore blocks the
            // caller for about 900 ms plus the initial 10 ms read.
            return Send(session, data, timeout, resendCount);
        }

        /// <summary>
        /// 线圈状态读(0x01)异步
        /// </summary>
        public static async Task<ModbusResponse> ReadCoilStatus01Async(ISession session, byte addr, UInt16 coil, UInt16 cnt, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Builds the same frame as the blocking coil read.
            byte[] data = PacketReadCoilStatus01(addr, coil, cnt);
            // The token is forwarded to every session send and receive inside SendAsync. The
            // session lock stays held across all of that method's awaits.
            return await SendAsync(session, data, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// 组读保持寄存器指令帧
        /// </summary>
        /// <param name="addr">设备地址</param>
        /// <param name="reg">寄存器地址</param>
        /// <param name="cnt">寄存器个数</param>
        /// <returns></returns>
        public static byte[] PacketReadHoldRegs03(byte addr, UInt16 reg, UInt16 cnt)
        {
                                //                     功能码  寄存器  寄存器数
            return ModbusProtocol.packet(addr, ModbusCode.ReadHoldRegs03, reg, 0x02, new byte[] { (byte)(cnt >> 8), (byte)(cnt) });
        }

        /// <summary>
        /// 保持寄存器读(0x03)
        /// </summary>
        public static ModbusResponse ReadHoldRegs03(ISession session, byte addr, UInt16 reg, UInt16 cnt, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // The count goes into bytes 4 and 5 high byte first, so 2 registers become 0x00, 0x02.
            // For read replies Send checks only the address and function code; the amount of
            // returned data is not compared with cnt.
            byte[] data = PacketReadHoldRegs03(addr, reg, cnt);
            return Send(session, data, timeout, resendCount);
        }

        /// <summary>
        /// 保持寄存器读(0x03)异步
        /// </summary>
        public static async Task<ModbusResponse> ReadHoldRegs03Async(ISession session, byte addr, UInt16 reg, UInt16 cnt, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Builds the same frame as the blocking holding-register read and awaits the exchange.
            byte[] data = PacketReadHoldRegs03(addr, reg, cnt);
            return await SendAsync(session, data, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// 组读输入寄存器指令帧
        /// </summary>
        /// <param name="addr">设备地址</param>
        /// <param name="reg">寄存器地址</param>
        /// <param name="cnt">寄存器个数</param>
        /// <returns></returns>
        public static byte[] PacketReadInputRegs04(byte addr, UInt16 reg, UInt16 cnt)
        {
                                //                     功能码  寄存器  寄存器数
            return ModbusProtocol.packet(addr, ModbusCode.ReadInputRegs04, reg, 0x02, new byte[] { (byte)(cnt >> 8), (byte)(cnt) });
        }

        /// <summary>
        /// 输入寄存器读(0x04)
        /// </summary>
        public static ModbusResponse ReadInputRegs04(ISession session, byte addr, UInt16 reg, UInt16 cnt, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Only the function code differs from the holding-register read. A reply carrying code
            // 0x03 is therefore skipped as a function-code mismatch.
            byte[] data = PacketReadInputRegs04(addr, reg, cnt);
            return Send(session, data, timeout, resendCount);
        }

        /// <summary>
        /// 输入寄存器读(0x04)异步
        /// </summary>
        public static async Task<ModbusResponse> ReadInputRegs04Async(ISession session, byte addr, UInt16 reg, UInt16 cnt, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Builds the same frame as the blocking input-register read.
            byte[] data = PacketReadInputRegs04(addr, reg, cnt);
            return await SendAsync(session, data, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// 组写单线圈指令帧
        /// </summary>
        /// <param name="addr">设备地址</param>
        /// <param name="reg">寄存器地址</param>
        /// <param name="data">值</param>
        /// <returns></returns>
        public static byte[] PacketWriteSingleCoil05(byte addr, UInt16 reg, UInt16 data)
        {
                                //                     功能码   输出地址   输出值(0xFF00/0x0000)
            return ModbusProtocol.packet(addr, ModbusCode.WriteSingleCoil05, reg, 0x02, new byte[] { (byte)(data >> 8), (byte)(data) });
        }

        /// <summary>
        /// 单线圈写(0x05)
        /// </summary>
        public static ModbusResponse WriteSingleCoil05(ISession session, byte addr, UInt16 reg, UInt16 data, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // The coil value sits in bytes 4 and 5, where Send reads the count. For 0x05 replies
            // Send checks only the echoed address, because the count check applies to 0x0F and
            // 0x10 alone.
            byte[] sendData = PacketWriteSingleCoil05(addr, reg, data);
            return Send(session, sendData, timeout, resendCount);
        }

        /// <summary>
        /// 单线圈写(0x05)异步
        /// </summary>
        public static async Task<ModbusResponse> WriteSingleCoil05Async(ISession session, byte addr, UInt16 reg, UInt16 data, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Builds the same frame as the blocking coil write and awaits the exchange.
            byte[] sendData = PacketWriteSingleCoil05(addr, reg, data);
            return await SendAsync(session, sendData, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// 组写单寄存器指令帧
        /// </summary>
        /// <param name="addr">设备地址</param>
        /// <param name="reg">寄存器地址</param>
        /// <param name="data">值</param>
        /// <returns></returns>
        public static byte[] PacketWriteSingleReg06(byte addr, UInt16 reg, UInt16 data)
        {
                                //                     功能码   寄存器地址  寄存器值
            return ModbusProtocol.packet(addr, ModbusCode.WriteSingleReg06, reg, 0x02, new byte[] { (byte)(data >> 8), (byte)(data) });
        }

        /// <summary>
        /// 单寄存器写(0x06)
        /// </summary>
        public static ModbusResponse WriteSingleReg06(ISession session, byte addr, UInt16 reg, UInt16 data, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // The register value is sent high byte first, so 0x1234 becomes 0x12, 0x34. A reply
            // that echoes a different register address is skipped, and waiting continues.
            byte[] sendData = PacketWriteSingleReg06(addr, reg, data);
            return Send(session, sendData, timeout, resendCount);
        }

        /// <summary>
        /// 单寄存器写(0x06)异步
        /// </summary>
        public static async Task<ModbusResponse> WriteSingleReg06Async(ISession session, byte addr, UInt16 reg, UInt16 data, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Builds the same frame as the blocking register write.
            byte[] sendData = PacketWriteSingleReg06(addr, reg, data);
            return await SendAsync(session, sendData, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// 组写多寄存器指令帧
        /// </summary>
        /// <param name="addr">设备地址</param>
        /// <param name="reg">寄存器地址</param>
        /// <param name="cnt">寄存器数量</param>
        /// <param name="data">寄存器字节数 + 寄存器值</param>
        /// <returns></returns>
        public static byte[] PacketWriteMultipleRegs10(byte addr, UInt16 reg, UInt16 cnt, byte[] data)
        {
                                //                     功能码   寄存器地址   寄存器数量   字节数      寄存器值
            return ModbusProtocol.packet(addr, ModbusCode.WriteMultipleRegs10, reg, cnt, data);
        }

        /// <summary>
        /// 多寄存器写(0x10)
        /// </summary>
        public static ModbusResponse WriteMultipleRegs10(ISession session, byte addr, UInt16 reg, UInt16 cnt, byte[] data, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // cnt and data pass through unchanged, so the caller supplies the byte count and the
            // register values in data. The write reply must then echo both reg and cnt, as read
            // from bytes 2 to 5 of this frame.
            byte[] sendData = PacketWriteMultipleRegs10(addr, reg, cnt, data);
            return Send(session, sendData, timeout, resendCount);
        }

        /// <summary>
        /// 多寄存器写(0x10)异步
        /// </summary>
        public static async Task<ModbusResponse> WriteMultipleRegs10Async(ISession session, byte addr, UInt16 reg, UInt16 cnt, byte[] data, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Builds the same frame as the blocking multi-register write and awaits the exchange.
            byte[] sendData = PacketWriteMultipleRegs10(addr, reg, cnt, data);
            return await SendAsync(session, sendData, cancellationToken, timeout, resendCount);
        }

        /// <summary>
        /// Modbus指令帧
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="addr">地址</param>
        /// <param name="code">功能码</param>
        /// <param name="reg">寄存器地址</param>
        /// <param name="data">值</param>
        /// <param name="timeout">超时时间(毫秒)</param>
        /// <param name="resendCount">重发次数</param>
        /// <returns></returns>
        public static ModbusResponse Send(ISession session, byte addr, ModbusCode code, UInt16 reg, UInt16 data, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // A single-value frame for any function code, with data placed high byte first in
            // bytes 4 and 5. Whether that value is checked against the reply depends on the code,
            // because only write replies for 0x0F and 0x10 compare the count.
            byte[] sendData = ModbusProtocol.packet(addr, code, reg, 0x02, new byte[] { (byte)(data >> 8), (byte)(data) });
            return Send(session, sendData, timeout, resendCount);
        }

        /// <summary>
        /// Modbus指令帧
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="addr">地址</param>
        /// <param name="code">功能码</param>
        /// <param name="reg">pos</param>
        /// <param name="cnt">cnt</param>
        /// <param name="data">数据部分</param>
        /// <param name="timeout">超时时间(毫秒)</param>
        /// <param name="resendCount">重发次数</param>
        /// <returns></returns>
        public static ModbusResponse Send(ISession session, byte addr, ModbusCode code, UInt16 reg, UInt16 cnt, byte[] data, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // A frame with a caller-chosen count and payload. The byte-array Send derives all of
            // its reply checks from the bytes built here.
            byte[] sendData = ModbusProtocol.packet(addr, code, reg, cnt, data);
            return Send(session, sendData, timeout, resendCount);
        }

        /// <summary>
        /// Modbus指令帧异步
        /// </summary>
        public static async Task<ModbusResponse> SendAsync(ISession session, byte[] data, CancellationToken? cancellationToken = null, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // One attempt collects every incoming reply into this 384-byte buffer. recvOffset only
            // grows within an attempt, so once the buffer is full the remaining receives ask for
            // zero bytes.
            const Int32 LEN = 384;
            const Int32 sessionId = 0x00;

            //地址
            byte addr = data[0];
            //功能码
            byte code = data[1];
            //寄存器
            UInt16 reg = (UInt16)((data[2] << 8) | data[3]);
            //数量
            UInt16 cnt = (UInt16)((data[4] << 8) | data[5]);

            //接收缓存区
            Byte[] recvBuf = new Byte[LEN];
            //地址不匹配的应答帧
            Byte[] wrongAddressFrame = null;

            // Turns retries into total attempts. A resendCount of 2 sends three times and 0 sends
            // once; -1 gives zero attempts and goes straight to the timeout result.
            resendCount += 1;

            // Both session checks run before the try, so these returns never reach UnLock. A null
            // session is reported with the Timeout code and a null frame.
            if (session == null)
            {
                string txt = GetStringValue("SessionIsEmpty") ?? "会话为空！";
                return new ModbusResponse(addr, code, ModbusException.Timeout, txt, null);
            }
            // A closed session returns SessionError, with the session name formatted into the
            // message.
            if (session.IsOpen == false)
            {
                string txt = GetStringValue("SessionIsClosed") ?? "会话 \"{0}\"已关闭！";
                return new ModbusResponse(addr, code, ModbusException.SessionError, string.Format(txt, session.Name), null);
            }

            try
            {
                // The lock is held across every attempt, so no other caller can interleave frames
                // on this session. The finally block releases it on each exit from the try,
                // including returns from inside the loops.
                await session.LockAsync();
                // Reads for up to 10 ms before the first send. recvOffset starts at 0 in each
                // attempt, so any bytes read here are overwritten rather than parsed as a reply.
                await session.ReceiveAsync(sessionId, recvBuf, 0, recvBuf.Length, cancellationToken, 10);

                // Each pass sends the identical frame again and opens a fresh timeout window.
                for (int dealsendCount = 0; dealsendCount < resendCount; dealsendCount++)
                {
                    await session.SendAsync(sessionId, data, 0, data.Length, cancellationToken);

                    // Elapsed time is measured from the moment the send call returns, not from
                    // entry to the method.
                    int sendTick = System.Environment.TickCount;
                    int spanTick = 0;
                    // Both offsets restart at zero for each attempt, so bytes from a previous
                    // attempt are overwritten and never parsed again.
                    int recvOffset = 0;
                    int parseOffset = 0;
                    // The loop continues while elapsed time is below timeout, and each receive
                    // waits only for the time left. For example, with timeout 300, if a partial
                    // frame arrives after 120 ms, the next receive waits at most 180 ms.
                    for (; spanTick < timeout; spanTick = System.Environment.TickCount - sendTick)
                    {
                        // New bytes are appended after those already held, so a frame split across
                        // several reads is joined before parsing.
                        int n = await session.ReceiveAsync(sessionId, recvBuf, recvOffset, recvBuf.Length - recvOffset, cancellationToken, timeout - spanTick);

                        recvOffset += n;

                        ModbusResponse r;

                        // A read that returns no bytes does not trigger a new parse attempt. Each
                        // parse starts past the frames already taken, so a rejected reply is not
                        // found again and the replies after it in the buffer are parsed at once.
                        while (n > 0 && ModbusProtocol.ExtractResponse(recvBuf, parseOffset, recvOffset, out r))
                        {
                            // The offset advances before any check, so each continue below moves
                            // on to the next frame in the buffer.
                            parseOffset += r.Frame.Length;
                            // A reply from another address is reported and kept. The most recent
                            // such frame is attached to the timeout result if no accepted reply
                            // follows.
                            if (r.Addr != addr)
                            {
                                wrongAddressFrame = r.Frame;

                                string txt = GetStringValue("ResponseAddressDoesNotMatch") ?? "应答地址不匹配，发送 {0} 应答 {1}";
                                ErrorHappened?.Invoke(null, new ModbusErrorHappenedArgs(string.Format(txt, addr, r.Addr)));
                                continue;
                            }
                            // This check comes before the function-code check, so an exception
                            // reply from the right address ends the exchange at once, with no
                            // further attempts.
                            if (r.Type == ModbusResponseType.Exception)
                            {
                                string txt = GetStringValue("ExceptionResponse") ?? "异常应答: {0:X02}, {1}";
                                ErrorHappened?.Invoke(null, new ModbusErrorHappenedArgs(string.Format(txt, (int)r.ExceptionResp.Code, r.ExceptionResp.Text)));

                                return r;
                            }
                            // A reply with the wrong function code is reported and skipped. The
                            // attempt keeps waiting within its remaining time.
                            if (r.Code != code)
                            {
                                string txt = GetStringValue("FunctionCodeDoesNotMatch") ?? "功能码不匹配，发送 {0:X02} 应答 {1:X02}";
                                ErrorHappened?.Invoke(null, new ModbusErrorHappenedArgs(string.Format(txt, code, r.Code)));
                                continue;
                            }

                            // A write reply must echo the register address taken from bytes 2 and
                            // 3 of the request.
                            if (r.Type == ModbusResponseType.Write)
                            {
                                if (r.WriteResp.Reg != reg)
                                {
                                    string txt = GetStringValue("WriteResponseRegisterDoesNotMatch") ?? "写应答寄存器不匹配，发送 {0:X02} 应答 {1:X02}";
                                    ErrorHappened?.Invoke(null, new ModbusErrorHappenedArgs(string.Format(txt, reg, r.WriteResp.Reg)));
                                    continue;
                                }
                                // The count is compared only for 0x0F and 0x10, since for 0x05 and
                                // 0x06 bytes 4 and 5 carry a value rather than a count.
                                if (r.Code == (byte)ModbusCode.WriteMultipleCoils || r.Code == (byte)ModbusCode.WriteMultipleRegs10)
                                {
                                    if (r.WriteResp.Count != cnt)
                                    {
                                        string txt = GetStringValue("WriteResponseRegisterNumberDoesNotMatch") ?? "写应答寄存器个数不匹配，发送 {0:X02} 应答 {1:X02}";
                                        ErrorHappened?.Invoke(null, new ModbusErrorHappenedArgs(string.Format(txt, cnt, r.WriteResp.Count)));
                                        continue;
                                    }
                                }
                            }

                            // Read replies reach this point after only the address and
                            // function-code checks.
                            return r;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown by the lock, send or receive calls becomes a SessionError
                // response carrying the session name and the exception message. No ErrorHappened
                // call is made for it.
                return new ModbusResponse(addr, code, ModbusException.SessionError, (session.Name + " " + ex.Message), null);
            }
            finally
            {
                session.UnLock();
            }

            {
                // Reached only after every attempt ran out of time without an accepted reply. The
                // message shows the code as two hex digits and the register as four, for example
                // "code:03 reg:0010".
                string txt = GetStringValue("DeviceResponseTimeOut") ?? "设备{0}应答超时。";
                ErrorHappened?.Invoke(null, new ModbusErrorHappenedArgs(string.Format("{0}, {1} code:{2:X02} reg:{3:X04}.", session.Name, string.Format(txt, addr), code, reg)));
                txt = GetStringValue("ResponseTimeOut") ?? "应答超时。";
                // The frame is the last reply rejected for a wrong address, or null if none
                // arrived.
                return new ModbusResponse(addr, code, ModbusException.Timeout, txt, wrongAddressFrame);
            }
        }

        /// <summary>
        /// Modbus响应帧
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="data">指令帧</param>
        /// <param name="timeout">超时时间(毫秒)</param>
        /// <param name="resendCount">重发次数</param>
        /// <returns></returns>
        public static ModbusResponse Send(ISession session, byte[] data, Int32 timeout = 300, Int32 resendCount = 2)
        {
            // Uses the same 384-byte per-attempt buffer as SendAsync.
            const Int32 LEN = 384;
            const Int32 sessionId = 0x00;

            //地址
            byte addr = data[0];
            //功能码
            byte code = data[1];
            //寄存器
            UInt16 reg = (UInt16)((data[2] << 8) | data[3]);
            //数量
            UInt16 cnt = (UInt16)((data[4] << 8) | data[5]);

            //接收缓存区
            Byte[] recvBuf = new Byte[LEN];

            // Uses the same attempt arithmetic as SendAsync: 2 retries mean three sends, and -1
            // means none.
            resendCount += 1;

            // Checked before the lock, so this return skips UnLock. It uses the Timeout code, as
            // SendAsync does.
            if (session == null)
            {
                string txt = GetStringValue("SessionIsEmpty") ?? "会话为空！";
                return new ModbusResponse(addr, code, ModbusException.Timeout, txt, null);
            }
            if (session.IsOpen == false)
            {
                string txt = GetStringValue("SessionIsClosed") ?? "会话 \"{0}\"已关闭！";
                return new ModbusResponse(addr, code, ModbusException.SessionError, string.Format(txt, session.Name), null);
            }

            try
            {
                // A blocking lock held for all attempts and released in the finally block below.
                session.Lock();
                // This 10 ms read happens before any send, and its bytes are overwritten because
                // recvOffset restarts at zero.
                session.Receive(sessionId, recvBuf, 0, recvBuf.Length, 10);

                for (int i = 0; i < resendCount; i++)
                {
                    // This path takes no cancellation token, so only the timeout and the attempt
                    // count limit the wait.
                    session.Send(sessionId, data, 0, data.Length, null);

                    int sendTick = System.Environment.TickCount;
                    int spanTick = 0;
                    int recvOffset = 0;
                    int parseOffset = 0;
                    // Timing matches SendAsync: each receive waits only for what is left of
                    // timeout since the send.
                    for (; spanTick < timeout; spanTick = System.Environment.TickCount - sendTick)
                    {
                        int n = session.Receive(sessionId, recvBuf, recvOffset, recvBuf.Length - recvOffset, timeout - spanTick);

                        recvOffset += n;

                        ModbusResponse r;

                        // Each parse starts past the frames already taken, so a rejected reply is
                        // not found again.
                        while (n > 0 && ModbusProtocol.ExtractResponse(recvBuf, parseOffset, recvOffset, out r))
                        {
                            parseOffset += r.Frame.Length;
                            // Unlike SendAsync, this skips the frame silently. It raises no event
                            // and keeps no frame, so the timeout result carries null.
                            if (r.Addr != addr)
                            {
                                continue;
                            }
                            // An exception reply from the right address is returned before the
                            // code check, with no further attempts.
                            if (r.Type == ModbusResponseType.Exception)
                            {
                                return r;
                            }
                            if (r.Code != code)
                            {
                                continue;
                            }

                            if (r.Type == ModbusResponseType.Write)
                            {
                                // The write reply must echo the register taken from bytes 2 and 3
                                // of the request.
                                if (r.WriteResp.Reg != reg)
                                {
                                    continue;
                                }
                                if (r.Code == (byte)ModbusCode.WriteMultipleCoils || r.Code == (byte)ModbusCode.WriteMultipleRegs10)
                                {
                                    if (r.WriteResp.Count != cnt)
                                    {
                                        continue;
                                    }
                                }
                            }

                            // The reply is accepted; read replies get here after only the address
                            // and code checks.
                            return r;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the exchange becomes a SessionError response; the
                // lock is still released by the finally block.
                return new ModbusResponse(addr, code, ModbusException.SessionError, (session.Name + " " + ex.Message), null);
            }
            finally
            {
                session.UnLock();
            }

            {
                // The timeout result here raises no ErrorHappened call and attaches no frame.
                string txt = GetStringValue("ResponseTimeOut") ?? "应答超时。";
                return new ModbusResponse(addr, code, ModbusException.Timeout, txt, null);
            }
        }
    }
}
