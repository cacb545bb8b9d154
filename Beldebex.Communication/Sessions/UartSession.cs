/*
 * Wraps a serial port as a session: a background thread reads the port and feeds a shared byte
 * buffer, and Receive takes data from it under a monitor. Open starts the read thread after
 * opening the port. Close stops and joins that thread, closes the port and wakes waiting receivers
 * so they return. Sends write straight to the port and report a copy of the bytes through
 * DataSent. Lock and UnLock hold a one-slot semaphore so a caller can keep a whole request and
 * reply exchange to itself.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 串口会话。接收由会话自己的读线程完成（Mono不产生SerialPort.DataReceived），
    /// 收到的每块数据产生DataReceived并放入接收缓冲，由Receive取出。
    /// </summary>
    public class UartSession : ISession, IUartSessionParameter
    {
        /// <summary>
        /// The 50 ms read timeout makes reads in ReadLoop give up regularly, so the loop can see
        /// _Reading turn false.
        /// </summary>
        private readonly SerialPort _Port = new SerialPort() { Encoding = Encoding.Default, ReadTimeout = 50 };
        /// <summary>
        /// Serves as both the receive buffer and the monitor that ReadLoop pulses and Receive waits
        /// on; it is touched only inside lock.
        /// </summary>
        private readonly List<byte> _Received = new List<byte>();
        private readonly SemaphoreSlim _Lock = new SemaphoreSlim(1, 1);
        private Thread _ReadThread;
        /// <summary>
        /// volatile so the read thread sees the false written by Close.
        /// </summary>
        private volatile bool _Reading;

        public string Name { get { return _Port.PortName; } }
        public object Param { get; set; }
        public bool IsOpen { get { return _Port.IsOpen; } }
        public Dictionary<ILink, SessionInfo> LinkInfoDict { get; } = new Dictionary<ILink, SessionInfo>();

        public string PortName { get { return _Port.PortName; } set { _Port.PortName = value; } }
        public int BaudRate { get { return _Port.BaudRate; } set { _Port.BaudRate = value; } }
        public int DataBits { get { return _Port.DataBits; } set { _Port.DataBits = value; } }
        public Parity Parity { get { return _Port.Parity; } set { _Port.Parity = value; } }
        public StopBits StopBits { get { return _Port.StopBits; } set { _Port.StopBits = value; } }

        public event EventHandler<SessionStartedEventArgs> Opened;
        public event EventHandler<SessionClosedEventArgs> Closed;
        public event EventHandler<SessionDataReceivedEventArgs> DataReceived;
        public event EventHandler<SessionDataSentEventArgs> DataSent;

        /// <summary>
        /// 打开串口，失败时抛出串口的异常。
        /// </summary>
        public bool Open()
        {
            if (IsOpen)
                return true;
            _Port.Open();
            // Drops bytes left from an earlier opening so Receive cannot return them.
            lock (_Received)
                _Received.Clear();
            _Reading = true;
            _ReadThread = new Thread(ReadLoop) { IsBackground = true, Name = "UartSession " + Name };
            _ReadThread.Start();
            Opened?.Invoke(this, new SessionStartedEventArgs());
            return true;
        }

        public bool Close()
        {
            if (!IsOpen)
                return true;
            _Reading = false;
            // Close may run on the read thread itself, for example from a DataReceived handler,
            // and joining itself would never return.
            if (_ReadThread != Thread.CurrentThread)
                _ReadThread.Join();
            _Port.Close();
            lock (_Received)
                Monitor.PulseAll(_Received);
            Closed?.Invoke(this, new SessionClosedEventArgs());
            return true;
        }

        private void ReadLoop()
        {
            var chunk = new byte[4096];
            while (_Reading)
            {
                int n;
                try
                {
                    n = _Port.BaseStream.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    // The port went away (unplugged, closed): the session stops reading.
                    break;
                }
                if (n <= 0)
                    continue;
                // Each chunk gets its own array because chunk is reused by the next read.
                var data = new byte[n];
                Array.Copy(chunk, data, n);
                // Handlers run on the read thread before the bytes reach the buffer, so a slow
                // handler delays Receive.
                DataReceived?.Invoke(this, new SessionDataReceivedEventArgs(data, n));
                lock (_Received)
                {
                    _Received.AddRange(data);
                    Monitor.PulseAll(_Received);
                }
            }
        }

        /// <summary>
        /// 取出timeout毫秒内收到的数据（最多length字节），没有数据时返回0。
        /// </summary>
        public int Receive(object id, byte[] buffer, int offset, int length, int timeout = 100)
        {
            int start = Environment.TickCount;
            lock (_Received)
            {
                while (_Received.Count == 0)
                {
                    // Recomputed on every wake-up so all waits together stay within timeout: with
                    // timeout 100 and a wake-up at 40 ms with the buffer still empty, the next
                    // wait is about 60 ms.
                    int left = timeout - (Environment.TickCount - start);
                    if (left <= 0 || !IsOpen)
                        return 0;
                    Monitor.Wait(_Received, left);
                }
                // A partial take leaves the rest queued: with 10 bytes buffered and length 4, this
                // returns 4 and 6 remain for the next call.
                int n = Math.Min(length, _Received.Count);
                _Received.CopyTo(0, buffer, offset, n);
                _Received.RemoveRange(0, n);
                return n;
            }
        }

        public Task<int> ReceiveAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null, int timeout = 100)
        {
            // The token only keeps the task from starting; once Receive is waiting, it runs until
            // data, close or timeout.
            return Task.Run(() => Receive(id, buffer, offset, length, timeout), cancellationToken ?? CancellationToken.None);
        }

        public Task<int> ReadAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null)
        {
            return ReceiveAsync(id, buffer, offset, length, cancellationToken);
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null)
        {
            return ReceiveAsync(0, buffer, offset, length, cancellationToken);
        }

        /// <summary>
        /// 发送字节，length为-1时发送到buffer末尾。
        /// </summary>
        public int Send(object id, byte[] buffer, int offset = 0, int length = -1, object event_param = null)
        {
            // With offset 2 on a 10-byte buffer, length -1 becomes 8.
            if (length < 0)
                length = buffer.Length - offset;
            _Port.Write(buffer, offset, length);
            var sent = new byte[length];
            Array.Copy(buffer, offset, sent, 0, length);
            // Raised only after Write returned, with a copy, so later changes to buffer do not
            // show in handlers.
            DataSent?.Invoke(this, new SessionDataSentEventArgs(sent, length));
            return length;
        }

        public int Send(object id, string text)
        {
            // The port encodes the text with Encoding.Default as set on it, and the count returned
            // is characters, not bytes.
            _Port.Write(text);
            DataSent?.Invoke(this, new SessionDataSentEventArgs(text));
            return text.Length;
        }

        public Task<int> SendAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null)
        {
            return Task.Run(() => Send(id, buffer, offset, length), cancellationToken ?? CancellationToken.None);
        }

        public Task<int> SendAsync(object id, string text, CancellationToken? cancellationToken = null)
        {
            return Task.Run(() => Send(id, text), cancellationToken ?? CancellationToken.None);
        }

        public Task<int> WriteAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null)
        {
            return SendAsync(id, buffer, offset, length, cancellationToken);
        }

        public Task<int> WriteAsync(byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null)
        {
            return SendAsync(0, buffer, offset, length, cancellationToken);
        }

        /// <summary>
        /// 为一次完整的收发锁定会话，调用者在finally中调用UnLock。
        /// </summary>
        public void Lock(CancellationToken? cancellationToken = null)
        {
            // Waits without a timeout; a cancelled token throws OperationCanceledException and
            // leaves the lock untaken.
            _Lock.Wait(cancellationToken ?? CancellationToken.None);
        }

        public Task LockAsync(CancellationToken? cancellationToken = null)
        {
            return _Lock.WaitAsync(cancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// Without the check, Release on a free one-slot semaphore would throw
        /// SemaphoreFullException.
        /// </summary>
        public void UnLock()
        {
            // Callers unlock in finally, also when taking the lock failed: a free lock stays free.
            if (_Lock.CurrentCount == 0)
                _Lock.Release();
        }
    }
}
