using System;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;

namespace Beldebex.Machine.Requesters
{
    /// <summary>
    /// How a setting is read and written. Built from read/write delegates (sync or async, either
    /// side may be null), or subclassed by ModbusRegisterEx, which talks to one register block.
    /// The hooks adjust the data before a write and the response after a read or write.
    /// </summary>
    public class Request
    {
        private readonly AsyncRequsetToolRead _AsyncRead;
        private readonly AsyncRequsetToolWrite _AsyncWrite;
        private readonly RequsetToolRead _Read;
        private readonly RequsetToolWrite _Write;
        private bool? _IsReadable;
        private bool? _IsWritable;

        /// <summary>(tool, response) → response handed on.</summary>
        public Func<ITool, object, object> ReadDone { get; set; }

        /// <summary>(tool, data, response) → response handed on.</summary>
        public Func<ITool, object, object, object> WriteDone { get; set; }

        /// <summary>(tool, data) → data sent.</summary>
        public Func<ITool, object, object> GetWriteData { get; set; }

        public Request()
        {
        }

        public Request(AsyncRequsetToolRead read, AsyncRequsetToolWrite write)
        {
            _AsyncRead = read;
            _AsyncWrite = write;
        }

        public Request(RequsetToolRead read, RequsetToolWrite write)
        {
            _Read = read;
            _Write = write;
        }

        /// <summary>
        /// Readable when a read delegate was given, unless set otherwise.
        /// </summary>
        public virtual bool IsReadable
        {
            get { return _IsReadable ?? (_AsyncRead != null || _Read != null); }
            set { _IsReadable = value; }
        }

        public virtual bool IsWritable
        {
            get { return _IsWritable ?? (_AsyncWrite != null || _Write != null); }
            set { _IsWritable = value; }
        }

        /// <summary>
        /// The delegates need a tool, so without one there is nothing to send: the result is null.
        /// </summary>
        public virtual Task<ModbusResponse> ReadAsync(ISession session, object address, object parameter = null, CancellationToken? cancellationToken = null
            , int timoeut = 300, int resendCount = 2)
        {
            return Task.FromResult<ModbusResponse>(null);
        }

        public virtual async Task<ModbusResponse> ReadAsync(ITool tool)
        {
            ModbusResponse response = null;
            if (_AsyncRead != null)
                response = await _AsyncRead(tool);
            else if (_Read != null)
                response = await Task.Run(() => _Read(tool));
            if (ReadDone != null)
                response = ReadDone(tool, response) as ModbusResponse;
            return response;
        }

        public virtual Task<ModbusResponse> WriteAsync(ISession session, object address, object data, object parameter = null, CancellationToken? cancellationToken = null
            , int timoeut = 300, int resendCount = 2)
        {
            return Task.FromResult<ModbusResponse>(null);
        }

        public virtual async Task<ModbusResponse> WriteAsync(ITool tool, object data)
        {
            ModbusResponse response = null;
            if (GetWriteData != null)
                data = GetWriteData(tool, data);
            if (_AsyncWrite != null)
                response = await _AsyncWrite(tool, data);
            else if (_Write != null)
                response = await Task.Run(() => _Write(tool, data));
            if (WriteDone != null)
                response = WriteDone(tool, data, response) as ModbusResponse;
            return response;
        }
    }
}
