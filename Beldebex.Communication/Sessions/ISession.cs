using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 表示可以互相通讯的会话。
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// 会话名称。
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 获取或设置与会话相关的信息。
        /// </summary>
        object Param { get; set; }
        /// <summary>
        /// 获取会话是否已打开。
        /// </summary>
        bool IsOpen { get; }
        /// <summary>
        /// 会话使用的链路信息列表。
        /// </summary>
        Dictionary<ILink, SessionInfo> LinkInfoDict { get; }

        /// <summary>
        /// 会话已经打开事件。
        /// </summary>
        event EventHandler<SessionStartedEventArgs> Opened;
        /// <summary>
        /// 会话已经关闭事件。
        /// </summary>
        event EventHandler<SessionClosedEventArgs> Closed;
        /// <summary>
        /// 会话接收到数据时产生的事件。
        /// </summary>
        event EventHandler<SessionDataReceivedEventArgs> DataReceived;
        /// <summary>
        /// 会话发送数据时产生的数据。
        /// </summary>
        event EventHandler<SessionDataSentEventArgs> DataSent;

        /// <summary>
        /// 打开。
        /// </summary>
        bool Open();
        /// <summary>
        /// 关闭。
        /// </summary>
        bool Close();
        /// <summary>
        /// 接收数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">接收的数据长度。</param>
        /// <param name="timeout">超时时间。</param>
        int Receive(object id, byte[] buffer, int offset, int length, int timeout = 100);
        /// <summary>
        /// 异步接收数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">接收的数据长度。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        /// <param name="timeout">超时时间。</param>
        Task<int> ReceiveAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null, int timeout = 100);
        /// <summary>
        /// 异步读取。
        /// </summary>
        /// <param name="id">ID。</param>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">接收的数据长度。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        Task<int> ReadAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null);
        /// <summary>
        /// 异步读取。
        /// </summary>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">接收的数据长度。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        Task<int> ReadAsync(byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null);
        /// <summary>
        /// 发送数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">发送的数据长度。</param>
        /// <param name="event_param">发送时的附加参数。</param>
        int Send(object id, byte[] buffer, int offset = 0, int length = -1, object event_param = null);
        /// <summary>
        /// 发送数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="text">文本。</param>
        int Send(object id, string text);
        /// <summary>
        /// 异步发送数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">发送的数据长度。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        Task<int> SendAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null);
        /// <summary>
        /// 异步发送数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="text">文本。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        Task<int> SendAsync(object id, string text, CancellationToken? cancellationToken = null);
        /// <summary>
        /// 异步写入数据。
        /// </summary>
        /// <param name="id">会话ID。</param>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">发送的数据长度。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        Task<int> WriteAsync(object id, byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null);
        /// <summary>
        /// 异步写入数据。
        /// </summary>
        /// <param name="buffer">接收数据缓冲区。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">发送的数据长度。</param>
        /// <param name="cancellationToken">取消令牌。</param>
        Task<int> WriteAsync(byte[] buffer, int offset, int length, CancellationToken? cancellationToken = null);
        /// <summary>
        /// 异步锁定会话。
        /// </summary>
        /// <param name="cancellationToken">取消令牌。</param>
        Task LockAsync(CancellationToken? cancellationToken = null);
        /// <summary>
        /// 锁定会话。
        /// </summary>
        /// <param name="cancellationToken">取消令牌。</param>
        void Lock(CancellationToken? cancellationToken = null);
        /// <summary>
        /// 释放锁。
        /// </summary>
        void UnLock();
    }
}
