/*
 * Drives the YModem sender with the receiver's control bytes one read at a time and checks each
 * frame it sends back. The first test walks a 200-byte file in XModem-CRC mode from the header
 * block through two data blocks, the EOT exchange and the closing empty header. The second checks
 * 1K framing with STX, and that a transfer cancelled by CAN can be started again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldebex.Communication.Protocol.YModem;
using Xunit;

namespace Beldebex.Tests.Communication
{
    public class YModemTests
    {
        /// <summary>
        /// Returns null when the sender has nothing to send for that read, which the tests use to
        /// see that a step has ended.
        /// </summary>
        private static byte[] Send(YModem ymodem, params byte[] received)
        {
            return ymodem.ParseReceivedData(received, 0, received.Length)?.ToArray();
        }

        [Fact] // C7
        public void SendsAFileBlockByBlock()
        {
            var path = Path.GetTempFileName();
            // The 200 bytes, valued 0 to 199, fill one 128-byte block and 72 bytes of a second.
            File.WriteAllBytes(path, Enumerable.Range(0, 200).Select(i => (byte)i).ToArray());
            try
            {
                var ymodem = new YModem(YModemMode.XModemCrc, path);
                var ended = 0;
                ymodem.Ended += (s, e) => ended++;

                var block0 = Send(ymodem, YModem.CmdC);
                Assert.Equal(new byte[] { YModem.CmdSOH, 0, 0xFF }, block0.Take(3));
                // A frame is SOH, the block number, its complement, 128 data bytes and a 2-byte
                // CRC, which makes 133 bytes.
                Assert.Equal(3 + 128 + 2, block0.Length);
                // The header payload holds the file name, a NUL, the length 200 in decimal, and
                // another NUL.
                Assert.Equal(Path.GetFileName(path) + "\0200\0", System.Text.Encoding.Default.GetString(block0, 3, Path.GetFileName(path).Length + 5));

                var block1 = Send(ymodem, YModem.CmdACK);
                Assert.Equal(new byte[] { YModem.CmdSOH, 1, 0xFE, 0, 1 }, block1.Take(5));
                // A NAK makes the sender repeat the same block.
                Assert.Equal(block1, Send(ymodem, YModem.CmdNAK));
                var block2 = Send(ymodem, YModem.CmdACK);
                Assert.Equal(new byte[] { YModem.CmdSOH, 2, 0xFD, 128 }, block2.Take(4));
                // After the 3-byte head and the 72 remaining file bytes, 56 bytes of 0x1A fill the
                // block to 128.
                Assert.Equal(Enumerable.Repeat((byte)0x1A, 56), block2.Skip(3 + 72).Take(56));
                Assert.Equal(97, ymodem.ProgressValue);

                Assert.Equal(new[] { YModem.CmdEOT }, Send(ymodem, YModem.CmdACK));
                Assert.Equal(new[] { YModem.CmdEOT }, Send(ymodem, YModem.CmdNAK));
                // The ACK of the second EOT and the C arrive in one read, and the answer is block
                // 0 with an all-zero payload, which ends the batch.
                var end = Send(ymodem, YModem.CmdACK, YModem.CmdC);
                Assert.Equal(new byte[] { YModem.CmdSOH, 0, 0xFF }, end.Take(3));
                Assert.All(end.Skip(3).Take(128), b => Assert.Equal(0, b));
                // The ACK of that empty header gets nothing back, and the sender then reports 100
                // and has raised Ended once.
                Assert.Null(Send(ymodem, YModem.CmdACK));
                Assert.Equal(100, ymodem.ProgressValue);
                Assert.Equal(1, ended);

                Assert.Equal(Enumerable.Repeat(YModem.CmdCAN, 5), new YModem().Cancel());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OneKBlocksCarry1024Bytes()
        {
            var path = Path.GetTempFileName();
            // 1100 bytes need two 1K blocks, the second holding 76 bytes followed by padding.
            File.WriteAllBytes(path, new byte[1100]);
            try
            {
                var ymodem = new YModem(YModemMode.YModem1K, path);
                Send(ymodem, YModem.CmdC);
                var frames = new List<byte[]> { Send(ymodem, YModem.CmdACK), Send(ymodem, YModem.CmdACK) };
                Send(ymodem, YModem.CmdCAN);
                // The cancelled transfer has closed the file, and the next one keeps to 1K blocks.
                new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.None).Dispose();
                Send(ymodem, YModem.CmdC);
                frames.Add(Send(ymodem, YModem.CmdACK));
                // Every frame, including the short last block and the first block after the
                // restart, is STX with 3 + 1024 + 2 = 1029 bytes.
                Assert.All(frames, f => Assert.Equal((YModem.CmdSTX, 3 + 1024 + 2), (f[0], f.Length)));

                // The 'C' after the second EOT's ACK may come in a read of its own.
                Send(ymodem, YModem.CmdACK);
                Assert.Equal(new[] { YModem.CmdEOT }, Send(ymodem, YModem.CmdACK));
                Send(ymodem, YModem.CmdNAK);
                // Without the C, the ACK of the second EOT gets nothing back, and the C on its own
                // then brings the closing header.
                Assert.Null(Send(ymodem, YModem.CmdACK));
                Assert.Equal(new byte[] { YModem.CmdSOH, 0, 0xFF }, Send(ymodem, YModem.CmdC).Take(3));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
