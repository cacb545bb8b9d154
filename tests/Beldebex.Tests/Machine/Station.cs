using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine;
using Beldebex.Machine.Requesters;
using Xunit;

namespace Beldebex.Tests.Machine
{
    /// <summary>
    /// A station stand-in (Station.exe under mono) on one end of a serial line, answering from one
    /// generation's data file, and an open UartSession on the other end. One per test class.
    /// </summary>
    public abstract class Station : IDisposable
    {
        private readonly SerialLine _Line;
        private readonly Process _Station;
        public UartSession Session { get; }

        protected Station(string dataFile)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "Station", "data")))
                dir = Path.GetDirectoryName(dir);
            _Line = new SerialLine();
            _Station = Process.Start(new ProcessStartInfo("mono",
                $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Station.exe")}\" {_Line.PortA} \"{Path.Combine(dir, "stubs", "Station", "data", dataFile)}\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var ready = _Station.StandardOutput.ReadLineAsync();
            Assert.True(ready.Wait(20000) && ready.Result == "ready", "station did not start");
            Session = new UartSession { PortName = _Line.PortB, BaudRate = 115200 };
            Session.Open();
        }

        /// <summary>
        /// A device on the session with the given requester, once its tool types are read and the
        /// expected number of tools (besides the common one) is built.
        /// </summary>
        public Device Device(IRequester requester, int tools)
        {
            var device = new Device(Session, requester, 1);
            for (int i = 0; i < 200 && device.Tools.Count < tools + 1; i++)
                Thread.Sleep(10);
            Assert.Equal(tools + 1, device.Tools.Count);
            return device;
        }

        public async Task<int> Holding(ushort register) => (await ModbusClient.ReadHoldRegs03Async(Session, 1, register, 1)).ReadResp.U16Data;

        public void Dispose()
        {
            Session.Close();
            _Station.Kill();
            _Station.WaitForExit();
            _Line.Dispose();
        }
    }

    public class V2Station : Station { public V2Station() : base("v2.txt") { } }
    public class V10Station : Station { public V10Station() : base("v10.txt") { } }
    public class V04Station : Station { public V04Station() : base("v0_4.txt") { } }
    public class V03Station : Station { public V03Station() : base("v0_3.txt") { } }
    public class Old3150Station : Station { public Old3150Station() : base("old3150.txt") { } }
}
