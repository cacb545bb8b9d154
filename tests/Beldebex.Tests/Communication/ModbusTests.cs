using System;
using System.Linq;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Protocol.SecurePro;
using Xunit;

namespace Beldebex.Tests.Communication
{
    public class ModbusTests
    {
        private static byte[] Hex(string hex) => hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();

        [Fact] // C1
        public void RequestFramesCarryTheirCrc()
        {
            Assert.Equal(Hex("01 03 00 00 00 01 84 0A"), ModbusClient.PacketReadHoldRegs03(1, 0, 1));
            Assert.Equal(Hex("01 10 00 10 00 02 04 00 01 00 02 22 A2"), ModbusClient.PacketWriteMultipleRegs10(1, 0x10, 2, Hex("00 01 00 02")));
        }

        [Fact] // C2
        public void RepliesAreParsedAfterNoise()
        {
            var read = ModbusResponse.Parse(Hex("FF 00 01 03 02 00 2A 39 9B 00 00"), 0, 9);
            Assert.Equal(ModbusResponseType.Read, read.Type);
            Assert.Equal(42, read.ReadResp.U16Data);
            Assert.Equal(7, read.Frame.Length);

            var write = ModbusResponse.Parse(Hex("01 06 00 20 00 07 C9 C2 00 00"), 0, 8);
            Assert.Equal(ModbusResponseType.Write, write.Type);
            Assert.Equal(0x20, write.WriteResp.Reg);
            Assert.Equal(7, write.WriteResp.U16Data);

            var exception = ModbusResponse.Parse(Hex("01 83 02 C0 F1 00 00"), 0, 5);
            Assert.Equal(ModbusException.IllegalDataAddress, exception.ExceptionResp.Code);
            Assert.Equal(ModbusProtocol.GetErrorInfo(2).Name, exception.ExceptionResp.Text);
        }

        [Fact]
        public void FramingFaults()
        {
            // A wrong CRC is no reply.
            Assert.False(ModbusProtocol.ExtractResponse(Hex("01 03 02 00 2A 39 9C"), 0, 7, out _));
            // The whole exception reply is its frame, and a code outside the table still has a name.
            var exception = ModbusResponse.Parse(Hex("01 83 0C 41 35 00 00"), 0, 5);
            Assert.Equal(Hex("01 83 0C 41 35"), exception.Frame);
            Assert.False(string.IsNullOrEmpty(exception.ExceptionResp.Text));
            // Error code 6 is the device-busy reply.
            Assert.Equal(ModbusException.SlaveDeviceBusy, ModbusResponse.Parse(Hex("01 83 06 C1 32"), 0, 5).ExceptionResp.Code);
            // The echo of a multiple-register write carries the count.
            var echo = ModbusResponse.Parse(Hex("01 10 00 10 00 02 40 0D 00 00"), 0, 8);
            Assert.Equal(ModbusResponseType.Write, echo.Type);
            Assert.Equal(2, echo.WriteResp.Count);
            // A full receive buffer: the scan stays inside it, finding a reply at its very end or none.
            var buffer = Enumerable.Repeat((byte)0x03, 384).ToArray();
            Assert.False(ModbusProtocol.ExtractResponse(buffer, 0, buffer.Length, out _));
            Hex("01 03 02 00 2A 39 9B").CopyTo(buffer, 384 - 7);
            Assert.True(ModbusProtocol.ExtractResponse(buffer, 0, buffer.Length, out var last));
            Assert.Equal(42, last.ReadResp.U16Data);
        }

        [Fact]
        public void SecureProReplyFaults()
        {
            // A reply with a wrong CRC is skipped; one carrying no Modbus reply has none.
            var bad = Hex("05 01 80 00 00 01 00 4F 9E");
            Assert.Null(SecureProResponse.ParseTransModbus(5, bad, 0, bad.Length, out var end, out _));
            Assert.Equal(1, end);
            var empty = Hex("05 01 80 00 00 01 00 4F 9F");
            var reply = SecureProResponse.ParseTransModbus(5, empty, 0, empty.Length, out end, out var modbus);
            Assert.Null(modbus);
            // The sequence number is byte 1 and the flag byte 2, as Pack puts them.
            Assert.Equal(((byte)1, SecureProFlag.Repsonse), (reply.SequenceNumber, reply.Flag));
        }
    }
}
