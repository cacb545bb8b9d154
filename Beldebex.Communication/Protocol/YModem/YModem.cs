/*
 * Runs the sending side of an XModem/YModem file transfer as a state machine fed with the
 * receiver's bytes, and ParseReceivedData returns the next frame to send, or null. A 'C' or NAK in
 * WaitStart sends block 0 with the file name and size. Each ACK then sends a data block; once the
 * file is read it sends EOT, sends EOT again after a NAK, and after ACK plus 'C' sends an empty
 * block 0. The final ACK resets the state and raises Ended. _Frame keeps the last frame so a NAK
 * can resend it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Beldebex.Communication.Protocol.YModem
{
    /// <summary>
    /// YModem传输协议。
    /// </summary>
    public sealed class YModem
    {
        /// <summary>
        /// 传输模式1：SOH表示数据包
        /// 传输模式1 K：STX表示数据包
        /// </summary>
        public static readonly byte CmdSOH = 0x01, CmdSTX = 0x02, CmdEOT = 0x04, CmdACK = 0x06, CmdNAK = 0x15, CmdCAN = 0x18, CmdC = 0x43;
        /// <summary>
        /// Block number of the next frame packed; it is a byte, so it wraps from 255 to 0.
        /// </summary>
        private byte _SequenceNumber;
        /// <summary>
        /// The last frame built, returned again whenever the receiver sends NAK.
        /// </summary>
        private List<byte> _Frame;
        /// <summary>
        /// Consecutive NAKs; any ACK clears it, and more than six end the transfer.
        /// </summary>
        private int _ResendCount;
        private FileStream _FileStream;
        private readonly YModemMode _StartMode;

        /// <summary>
        /// YModem传输模式。
        /// </summary>
        public YModemMode Mode { get; private set; }
        /// <summary>
        /// YModm的传输状态。
        /// </summary>
        public YModemState State { get; private set; }
        /// <summary>
        /// 发送的目的文件路径。
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 文件长度。
        /// </summary>
        public long FileLength { get; private set; }
        /// <summary>
        /// 已发送的文件长度。
        /// </summary>
        public long SentFileLength { get; private set; }
        /// <summary>
        /// 文件发送进度，为0-100的值。
        /// </summary>
        public int ProgressValue { get; private set; }
        /// <summary>
        /// 获取或设置当前YModem是否已开始，由外部维护。
        /// </summary>
        public bool IsStarted { get; set; } = true;

        /// <summary>
        /// YModem传输结束事件。
        /// </summary>
        public event EventHandler<EventArgs> Ended;

        /// <summary>
        /// 构造YModem。
        /// </summary>
        /// <param name="mode">传输模式。</param>
        /// <param name="filePath">发送的目的位置。</param>
        public YModem(YModemMode mode = YModemMode.XModemCrc, string filePath = null)
        {
            Mode = _StartMode = mode;
            FilePath = filePath;
        }

        /// <summary>
        /// 重新初始化YModem。
        /// </summary>
        public void Reset()
        {
            // Mode returns to the one the constructor was given, and an open file is closed.
            // ProgressValue, FilePath and IsStarted are left as they are.
            Mode = _StartMode;
            _FileStream?.Dispose();
            State = YModemState.WaitStart;
            _SequenceNumber = 0;
            _Frame = null;
            _ResendCount = 0;
            FileLength = 0;
            SentFileLength = 0; ;
        }

        /// <summary>
        /// 结束传输。
        /// </summary>
        public IEnumerable<byte> Cancel()
        {
            Reset();
            // Reset runs first, so the caller gets five CAN bytes to send while the object is
            // already back in WaitStart.
            return Enumerable.Repeat(CmdCAN, 5);
        }

        /// <summary>
        /// 解析接收的数据。
        /// </summary>
        /// <param name="data">接收的数据。</param>
        /// <param name="startIndex">数据起始索引。</param>
        /// <param name="length">数据长度。</param>
        public IEnumerable<byte> ParseReceivedData(IEnumerable<byte> data, int startIndex, int length)
        {
            // The method returns at the first byte that produces a frame; later bytes in the same
            // read are not examined.
            length += startIndex;
            for (int i = startIndex; i < length; i++)
            {
                var cmd = data.ElementAt(i);
                // 重发
                if (cmd == CmdNAK)
                {
                    // 待开始，重发1帧。
                    if (State == YModemState.WaitStart)
                        return ProcessWaitStartState(cmd);
                    // 文件末，重发EOT
                    else if (State == YModemState.Eot1)
                    {
                        State = YModemState.Eot2;
                        // Progress after the second EOT is the data share plus 2, i.e. 99 once the
                        // whole file has gone.
                        ProgressValue = GetSentFileFileProgressValue() + 2;
                        return _Frame;
                    }

                    // 重发计数超过6，结束
                    if (++_ResendCount > 6)
                    {
                        // The seventh consecutive NAK resets to WaitStart and returns null,
                        // without raising Ended or clearing IsStarted.
                        Reset();
                        break;
                    }

                    // 继续发送上一帧
                    return _Frame;
                }
                // 继续
                // A 'C' in Eot2 is taken with the ACK of the second EOT, also when it comes in a
                // read of its own.
                else if (cmd == CmdACK || cmd == CmdC && State == YModemState.Eot2)
                {
                    _ResendCount = 0;

                    // 传输数据
                    if (State == YModemState.Data)
                    {
                        // 文件读取结束
                        if (_FileStream.Position >= FileLength)
                        {
                            // With the file fully read, the stream is closed and a single EOT byte
                            // becomes the frame to send, putting progress at 98 for a complete
                            // file.
                            _FileStream.Close();
                            _FileStream.Dispose();
                            State = YModemState.Eot1;
                            _Frame = new List<byte>() { CmdEOT };
                            ProgressValue = GetSentFileFileProgressValue() + 1;
                        }
                        // 发送下一包
                        else
                        {
                            // The buffer fits the largest block; YModem1K reads 1024 bytes under
                            // STX, the other modes 128 under SOH, and a short final read is padded
                            // in PackFrame.
                            byte[] buf = new byte[1024];
                            long startPos = _FileStream.Position;

                            if (Mode == YModemMode.YModem1K)
                                PackFrame(CmdSTX, buf, 0, _FileStream.Read(buf, 0, 1024));
                            else
                                PackFrame(CmdSOH, buf, 0, _FileStream.Read(buf, 0, 128));

                            long frameLength = _FileStream.Position - startPos;
                            SentFileLength += frameLength;
                            ProgressValue = GetSentFileFileProgressValue();
                        }

                        return _Frame;
                    }

                    // 文件结束确认
                    else if(State == YModemState.Eot2)
                    {
                        // 确认下一字节'C'
                        if (cmd == CmdC || i + 1 < length && data.ElementAt(i + 1) == CmdC)
                        {
                            // Block 0 is packed again with 128 zero bytes, the empty header that
                            // tells a YModem receiver no more files follow; progress reaches 100
                            // here for a complete file.
                            State = YModemState.End;
                            _SequenceNumber = 0;
                            ProgressValue = GetSentFileFileProgressValue() + 3;
                            return PackFrame(CmdSOH, Enumerable.Repeat((byte)0, 128), 0, 128);
                        }
                    }

                    // 处理最后一帧ACK
                    else if (State == YModemState.End)
                    {                        
                        // The final ACK of the empty block 0 finishes the transfer: state is
                        // cleared, progress is forced to 100 and subscribers are told through
                        // Ended.
                        Reset();
                        ProgressValue = 100;

                        IsStarted = false;
                        Ended?.Invoke(this, EventArgs.Empty);
                        break;
                    }
                }
                // 准备发送
                else if (cmd == CmdC)
                {
                    if (State == YModemState.WaitStart)
                        return ProcessWaitStartState(cmd);
                }
                else if(cmd == CmdCAN)
                {
                    // A CAN from the receiver ends the transfer without a reply; scanning
                    // continues, so later bytes in the same read are handled in the WaitStart
                    // state.
                    Reset();

                    IsStarted = false;
                    Ended?.Invoke(this, EventArgs.Empty);
                }
            }

            return null;
        }

        private int GetSentFileFileProgressValue()
        {
            // Returns 1 to 97 from the sent share; 512 of 1024 bytes gives 96 * 512 / 1024 + 1 =
            // 49, and an empty file counts as fully sent (97).
            if (FileLength <= 0)
                return 97;
            return (int)((96 * SentFileLength / FileLength) + 1);
        }

        private IEnumerable<byte> ProcessWaitStartState(byte cmd)
        {
            State = YModemState.Data;
            _FileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
            // Block 0 uses SOH in every mode, and it gets block number 0 only because the counter
            // is 0 after construction or Reset.
            PackFrameHead(CmdSOH);
            var info = new FileInfo(FilePath);
            // Only the file name, not the directory, is written, followed by a 0 byte and the size
            // as decimal text, both encoded with Encoding.Default.
            _Frame.AddRange(Encoding.Default.GetBytes(info.Name));
            _Frame.Add(0);
            _Frame.AddRange(Encoding.Default.GetBytes(info.Length.ToString()));
            _Frame.AddRange(Enumerable.Repeat((byte)0, 128 - (_Frame.Count - 3)));
            PackFrameTail();
            FileLength = info.Length;
            ProgressValue = 1;
            return _Frame;
        }

        private IEnumerable<byte> PackFrame(byte cmd, IEnumerable<byte> data, int startIndex, int length)
        {
            PackFrameHead(cmd);
            _Frame.AddRange(data.Skip(startIndex).Take(length));
            // Short payloads are padded with 0x1A up to the block size: 1024 bytes under STX, 128
            // under SOH.
            _Frame.AddRange(Enumerable.Repeat((byte)26, (cmd == CmdSTX ? 1024 : 128) - length));
            PackFrameTail();
            return _Frame;
        }

        private void PackFrameHead(byte cmd)
        {
            // The header is the type byte, the block number and its ones' complement, so block 1
            // gives 01 FE; the counter then advances for the next frame.
            _Frame = new List<byte>() { cmd, _SequenceNumber, (byte)~_SequenceNumber };
            _SequenceNumber++;
        }

        private void PackFrameTail()
        {
            // XModemCheckSum ends the frame with a one-byte sum, and the other modes with a CRC-16
            // sent high byte first, both taken over the payload only.
            if (Mode == YModemMode.XModemCheckSum)
                _Frame.Add(CalcCheckSum(_Frame, 3, _Frame.Count - 3));
            else
            {
                var crc = CaclCrc16(_Frame, 3, _Frame.Count - 3);
                _Frame.Add((byte)(crc >> 8));
                _Frame.Add((byte)(crc));
            }
        }

        private byte CalcCheckSum(IEnumerable<byte> buffer, int startIndex, int length)
        {
            byte sum = 0;
            length += startIndex;

            for (int i = startIndex; i < length; i++)
            {
                sum += buffer.ElementAt(i);
            }
            return sum;
        }

        private ushort CaclCrc16(IEnumerable<byte> buffer, int startIndex, int length)
        {
            ushort crc = 0;
            length += startIndex;

            for (int i = startIndex; i < length; i++)
            {
                crc = UpdateCrc16(crc, buffer.ElementAt(i));
            }

            // Two extra zero bytes push the last 16 message bits through the register, so the
            // result is the plain CRC-16 with polynomial 0x1021 and initial value 0.
            crc = UpdateCrc16(crc, 0);
            crc = UpdateCrc16(crc, 0);

            return (ushort)(crc & 0xFFFF);
        }

        private ushort UpdateCrc16(ushort crcIn, byte value)
        {
            uint crc = crcIn;
            // Bit 8 is a marker: each pass shifts one data bit, most significant first, into the
            // CRC, and after eight passes the marker reaches bit 16 and ends the loop.
            uint @in = (uint)(value | 0x100);

            do
            {
                crc <<= 1;
                @in <<= 1;

                if ((@in & 0x100) != 0)
                    crc++;

                // A bit shifted out of bit 15 triggers the XOR with the polynomial; the higher
                // bits left behind are dropped by the final mask.
                if ((crc & 0x10000) != 0)
                    crc ^= 0x1021;

            } while ((@in & 0x10000) == 0);

            return (ushort)(crc & 0xffff);
        }
    }
}
