// TEMPORARY until comm's SerialLine lands.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
namespace Beldebex.Tests.Machine
{
    public sealed class SerialLine : IDisposable
    {
        private readonly Process _Socat;
        public string A { get; } public string B { get; }
        public SerialLine()
        {
            var d = Path.Combine(Path.GetTempPath(), "sl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            A = Path.Combine(d, "a"); B = Path.Combine(d, "b");
            _Socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}") { UseShellExecute = false });
            for (int i = 0; i < 200 && !(File.Exists(A) && File.Exists(B)); i++) Thread.Sleep(10);
        }
        public void Dispose() { try { _Socat.Kill(); } catch { } }
    }
}
