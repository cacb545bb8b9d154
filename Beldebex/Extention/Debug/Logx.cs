/*
 * Writes timestamped text lines to numbered daily log files in the current working directory,
 * moving to a new file once one reaches 10 MiB. The _StreamWriter property opens the writer
 * lazily, and Write is the one path that reaches it. Write formats the line, puts any pending
 * StartupText in front once, writes under a lock, flushes at most every three minutes and checks
 * the size, then raises Wrote with the text. Close flushes and releases the writer; a later Write
 * opens the next numbered file.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Extention.Debug
{
    public class Logx : ILog
    {
        public string[] StartupText { get; set; }
        private int _FileId;
        private string _Filename;
        System.IO.StreamWriter __StreamWriter;
        private System.IO.StreamWriter _StreamWriter
        {
            get
            {
                if (__StreamWriter == null)
                {
                    // Tries up to ten file numbers per open, skipping a file already at the size
                    // limit and any whose open throws; _FileId is never reset, so numbers keep
                    // rising for the life of the object.
                    for (int attempt = 0; attempt < 10; attempt++)
                    {
                        try
                        {
                            string path = string.Format("Log-{0}-({1}).txt", DateTime.Now.ToString("yyyyMMdd"), ++_FileId);
                            if (IsArrivedMaxLength(path))
                            {
                                continue;
                            }
                            _Filename = path;
                            // Append mode means an existing file under the limit is continued, not
                            // overwritten.
                            __StreamWriter = new StreamWriter(path, true);
                            // With AutoFlush off, text reaches disk only on the three-minute
                            // Flush, on Close, or when the writer's buffer fills.
                            __StreamWriter.AutoFlush = false;
                            break;
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                return __StreamWriter;
            }
        }
        public event Action<object, string> Wrote;
        private DateTime _StartupTime = DateTime.Now;
        private object StartupTextLock = new object();
        private bool IsArrivedMaxLength(string filename)
        {
            if (File.Exists(filename))
            {
                System.IO.FileInfo info = new FileInfo(filename);
                // 10485760 bytes is 10 × 1024 × 1024.
                return info.Length >= 10485760L;
            }
            return false;
        }
        public Logx() { }
        private readonly object _StreamWriterLock = new object();
        private uint _FlushTick = (uint)Environment.TickCount;
        private void Flush()
        {
            // Checking the backing field keeps Flush from opening a file just to flush it.
            if (__StreamWriter != null)
            {
                _StreamWriter?.Flush();
                _FlushTick = (uint)Environment.TickCount;
            }
        }
        public void Write(string format, params object[] args)
        {
            string text = string.Format(format, args);

            string startupLines = "";
            if (StartupText != null)
            {
                lock (StartupTextLock)
                {
                    // Checked again inside the lock so two threads can't both emit the startup
                    // lines; those lines carry the construction time, not the write time.
                    if (StartupText != null)
                    {
                        foreach (var item in StartupText)
                        {
                            startupLines += "[" + _StartupTime.ToString("dd HH:mm:ss:fff") + "] " + item + "\r\n";
                        }
                        StartupText = null;
                    }
                }
            }
            text = startupLines + "[" + DateTime.Now.ToString("dd HH:mm:ss:fff") + "] " + text + "\r\n";
            lock (_StreamWriterLock)
            {
                _StreamWriter.Write(text);
                // Unsigned subtraction stays correct when Environment.TickCount wraps; 3 * 1000 *
                // 60 is 180000 ms. The size test runs only after such a flush, so a file can grow
                // past 10 MiB before it rolls over.
                if (((uint)Environment.TickCount - _FlushTick) >= 3 * 1000 * 60)
                {
                    this.Flush();
                    if (IsArrivedMaxLength(_Filename))
                    {
                        this.__StreamWriter.Close();
                        this.__StreamWriter.Dispose();
                        this.__StreamWriter = null;
                    }
                }
            }
            // Raised outside the lock with the full text, including any startup lines and the
            // trailing CRLF.
            Wrote?.Invoke(this, text);
        }
        public void WriteBytes(string prefix, byte[] bytes, int length)
        {
            var data = new StringBuilder();
            // Each byte becomes two upper-case hex digits and a space, so bytes 0x0A, 0xFF give
            // "0A FF" after trimming; length must not exceed bytes.Length.
            for (int i = 0; i < length; i++)
            {
                data.Append(string.Format("{0:X2} ", bytes[i]));
            }
            Write(prefix + " " + data.ToString().TrimEnd());
        }
        public async System.Threading.Tasks.Task WriteAsync(string format, params object[] args)
        {
            await TaskEx.Run(() =>
            {
                this.Write(format, args);
            });
        }
        public async System.Threading.Tasks.Task WriteBytesAsync(string prefix, byte[] bytes, int length)
        {
            await TaskEx.Run(() =>
            {
                this.WriteBytes(prefix, bytes, length);
            });
        }
        public void Close()
        {
            lock (_StreamWriterLock)
            {
                this.Flush();
                if (this.__StreamWriter != null)
                {
                    this.__StreamWriter.Close();
                    this.__StreamWriter.Dispose();
                    this.__StreamWriter = null;
                }
            }
        }
    }
}
