using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Beldebex.Tests
{
    /// <summary>
    /// The serial line stand-in: a linked pseudo-terminal pair made by socat in a fresh temp folder.
    /// PortA and PortB are the two ends; Mono's SerialPort opens them when the test run preloads
    /// stubs/serial-line's shim (with-serial-line.sh). Dispose stops socat.
    /// </summary>
    public sealed class SerialLine : IDisposable
    {
        private readonly Process _Socat;
        private readonly string _Folder;

        public string PortA { get; }
        public string PortB { get; }

        public SerialLine()
        {
            _Folder = Path.Combine(Path.GetTempPath(), "serial-line-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Folder);
            PortA = Path.Combine(_Folder, "A");
            PortB = Path.Combine(_Folder, "B");
            var start = new ProcessStartInfo("socat", $"pty,raw,echo=0,link={PortA} pty,raw,echo=0,link={PortB}")
            {
                UseShellExecute = false,
            };
            // socat itself runs without the shim.
            start.EnvironmentVariables.Remove("LD_PRELOAD");
            _Socat = Process.Start(start);
            for (int i = 0; i < 200 && !(File.Exists(PortA) && File.Exists(PortB)); i++)
            {
                if (_Socat.HasExited)
                    throw new InvalidOperationException("socat exited with " + _Socat.ExitCode);
                Thread.Sleep(10);
            }
            if (!(File.Exists(PortA) && File.Exists(PortB)))
                throw new TimeoutException("socat made no pty pair");
        }

        public void Dispose()
        {
            if (!_Socat.HasExited)
            {
                _Socat.Kill();
                _Socat.WaitForExit();
            }
            _Socat.Dispose();
            Directory.Delete(_Folder, true);
        }
    }
}
