/*
 * Runs Modbus and SecurePro exchanges through a UartSession on one end of a SerialLine, while a
 * SerialPort on the other end plays the device, then checks the session's events and how
 * SessionManager handles its default. The peer reads the exact request bytes and writes scripted
 * replies on its own thread. Each test awaits that task, so assertion failures inside it fail the
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Protocol.SecurePro;
using Beldebex.Communication.Sessions;
using Xunit;

namespace Beldebex.Tests.Communication
{
    public class SessionTests : IDisposable
    {
        private readonly SerialLine _Line = new SerialLine();
        private readonly UartSession _Session = new UartSession();
        private readonly SerialPort _Peer;

        public SessionTests()
        {
            _Session.PortName = _Line.PortA;
            // A two-second read timeout makes a missing request throw TimeoutException rather than
            // block the peer forever.
            _Peer = new SerialPort(_Line.PortB) { ReadTimeout = 2000 };
            _Peer.Open();
        }

        public void Dispose()
        {
            // Closes the session before the port and the line it uses.
            _Session.Close();
            _Peer.Close();
            _Line.Dispose();
        }

        // The peer answers on a thread of its own: the pool may be busy with other tests' blocking reads.
        private static Task Peer(Action answer) => Task.Factory.StartNew(answer, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

        private static byte[] Hex(string hex) => hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();

        /// <summary>
        /// SerialPort.Read may return fewer bytes than asked, so it loops until count bytes are in.
        /// </summary>
        private byte[] PeerRead(int count)
        {
            var buffer = new byte[count];
            for (int n = 0; n < count;)
                n += _Peer.Read(buffer, n, count - n);
            return buffer;
        }

        [Fact] // C3
        public async Task ExchangesBlockingAndAsync()
        {
            _Session.Open();
            var peer = Peer(() =>
            {
                Assert.Equal(Hex("01 03 00 00 00 01 84 0A"), PeerRead(8));
                // Reply: address 1, function 3, two data bytes 00 2A = 42, then its CRC.
                _Peer.Write(Hex("01 03 02 00 2A 39 9B"), 0, 7);
                var write = PeerRead(8);
                // A single-register write is answered by echoing the request unchanged.
                _Peer.Write(write, 0, write.Length);
            });
            Assert.Equal(42, ModbusClient.ReadHoldRegs03(_Session, 1, 0, 1).ReadResp.U16Data);
            var echo = await ModbusClient.WriteSingleReg06Async(_Session, 1, 0x20, 7);
            Assert.Equal(ModbusResponseType.Write, echo.Type);
            Assert.Equal(7, echo.WriteResp.U16Data);
            await peer;
        }

        [Fact]
        public async Task ExchangeFaults()
        {
            _Session.Open();
            // Stale input is drained before the request goes out, and the request stays intact.
            _Peer.Write(Hex("01 03 02 00 63 F8 6D"), 0, 7);
            // The sleep lets the stale reply, carrying 0x63 = 99, arrive before the request, so
            // getting 42 shows that it was discarded.
            Thread.Sleep(100);
            var peer = Peer(() =>
            {
                Assert.Equal(Hex("01 03 00 00 00 01 84 0A"), PeerRead(8));
                _Peer.Write(Hex("01 03 02 00 2A 39 9B"), 0, 7);
            });
            Assert.Equal(42, ModbusClient.ReadHoldRegs03(_Session, 1, 0, 1).ReadResp.U16Data);
            await peer;
            // The same for an async request.
            _Peer.Write(Hex("01 03 02 00 63 F8 6D"), 0, 7);
            Thread.Sleep(100);
            peer = Peer(() =>
            {
                Assert.Equal(Hex("01 03 00 00 00 01 84 0A"), PeerRead(8));
                _Peer.Write(Hex("01 03 02 00 2A 39 9B"), 0, 7);
            });
            Assert.Equal(42, (await ModbusClient.ReadHoldRegs03Async(_Session, 1, 0, 1)).ReadResp.U16Data);
            await peer;

            // A reply from another address is skipped and the request is resent when its time is
            // up; the reply that comes in two parts is put together.
            peer = Peer(() =>
            {
                PeerRead(8);
                // Address 2 is not the one asked; the peer then waits for the resent request.
                _Peer.Write(Hex("02 03 02 00 2A 7D 9B"), 0, 7);
                PeerRead(8);
                // The reply is split into 3 + 4 bytes with a 30 ms gap.
                _Peer.Write(Hex("01 03 02"), 0, 3);
                Thread.Sleep(30);
                _Peer.Write(Hex("00 2A 39 9B"), 0, 4);
            });
            Assert.Equal(42, ModbusClient.ReadHoldRegs03(_Session, 1, 0, 1).ReadResp.U16Data);
            await peer;

            // The right reply right after one from another address is taken without a resend.
            peer = Peer(() =>
            {
                PeerRead(8);
                _Peer.Write(Hex("02 03 02 00 2A 7D 9B 01 03 02 00 2A 39 9B"), 0, 14);
            });
            // With no resends allowed, this passes only if the second reply in the same 14-byte
            // chunk is found.
            Assert.Equal(42, ModbusClient.ReadHoldRegs03(_Session, 1, 0, 1, resendCount: 0).ReadResp.U16Data);
            await peer;
        }

        [Fact] // C6
        public async Task SecureProCarriesAModbusExchange()
        {
            _Session.Open();
            var peer = Peer(() =>
            {
                // SecurePro address 5, sequence 1, flag 0. The sixth byte is 9 here and 8 in the
                // reply, one more than the 8- and 7-byte Modbus frames they carry, and the reply's
                // flag is 0x80.
                Assert.Equal(Hex("05 01 00 00 00 09 00 01 03 00 00 00 01 84 0A 15 59"), PeerRead(17));
                _Peer.Write(Hex("05 01 80 00 00 08 00 01 03 02 00 2A 39 9B D2 3B"), 0, 16);
            });
            var modbus = ModbusClient.PacketReadHoldRegs03(1, 0, 1).ToList();
            var response = await SecurePro.WriteTransModbusAsync(_Session, 5, 1, 0, modbus);
            Assert.Equal(42, response.ModbusResponse.ReadResp.U16Data);
            await peer;
        }

        [Fact] // C4
        public async Task UartSessionOpensSendsReceivesAndCloses()
        {
            var events = new List<string>();
            var received = new List<byte>();
            _Session.Opened += (s, e) => events.Add("opened");
            _Session.Closed += (s, e) => events.Add("closed");
            _Session.DataSent += (s, e) => events.Add(e.Text ?? BitConverter.ToString(e.Buffer, 0, e.Length));
            _Session.DataReceived += (s, e) => { lock (received) received.AddRange(e.Buffer.Take(e.Length)); };

            Assert.True(_Session.Open());
            Assert.True(_Session.IsOpen);
            // Sends from offset 1, so the peer gets 1, 2, 3 and DataSent reports those three
            // bytes.
            _Session.Send(0, new byte[] { 9, 1, 2, 3 }, 1);
            Assert.Equal(new byte[] { 1, 2, 3 }, PeerRead(3));
            _Session.Send(0, "hi");
            Assert.Equal("hi", Encoding.ASCII.GetString(PeerRead(2)));

            var buffer = new byte[16];
            // Nothing has arrived within 50 ms, so it returns 0.
            Assert.Equal(0, _Session.Receive(0, buffer, 0, buffer.Length, 50));
            _Peer.Write(new byte[] { 4, 5 }, 0, 2);
            // The async receive runs between LockAsync and UnLock, with UnLock in finally so the
            // lock is released even when an assertion throws.
            await _Session.LockAsync();
            try
            {
                Assert.Equal(2, await _Session.ReceiveAsync(0, buffer, 0, buffer.Length, null, 1000));
            }
            finally
            {
                _Session.UnLock();
            }
            Assert.Equal(new byte[] { 4, 5 }, buffer.Take(2));
            // The same two bytes were also reported through DataReceived.
            Assert.Equal(new byte[] { 4, 5 }, received);

            _Session.Close();
            Assert.False(_Session.IsOpen);
            // A string send reports its text; a byte send reports its bytes.
            Assert.Equal(new[] { "opened", "01-02-03", "hi", "closed" }, events);
        }
    }

    public class SessionManagerTests
    {
        [Fact] // C5
        public void AddsRemovesAndSwitchesTheDefault()
        {
            var manager = new SessionManager();
            var a = new UartSession();
            var b = new UartSession();
            var events = new List<string>();
            // Any session other than a is labelled b.
            manager.SessionChanged += (s, e) => events.Add(e.Type + (e.Session == a ? " a" : " b"));
            manager.PropertyChanged += (s, e) => events.Add(e.PropertyName);

            manager.Add(a);
            manager.Add(b);
            manager.Default = a;
            manager.Default = b;
            manager.Remove(b);

            Assert.Null(manager.Default);
            Assert.Equal(new[] { a }, manager.Sessions);
            // Switching the default raises a leave for the old one, then a change for the new one,
            // then PropertyChanged for Default; the first default has no leave. Removing the
            // default raises its leave and clears Default before Removed.
            Assert.Equal(new[] { "Added a", "Added b", "DefaultSessionChanged a", "Default",
                "DefaultSessionLeaved a", "DefaultSessionChanged b", "Default",
                "DefaultSessionLeaved b", "Default", "Removed b" }, events);
        }
    }
}
