using System;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 定义链路。
    /// </summary>
    public interface ILink
    {
        /// <summary>
        /// 名称。
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// 接收数据时的时间。
        /// </summary>
        DateTime ReceivedTime { get; set; }
        /// <summary>
        /// 发送数据时的时间。
        /// </summary>
        DateTime SentTime { get; set; }
        /// <summary>
        /// 是否连接。
        /// </summary>
        bool IsConnected { get; set; }

        /// <summary>
        /// 连接到一个链路后产生的事件。
        /// </summary>
        event EventHandler<LinkConnectedEventArgs> Connected;
        /// <summary>
        /// 与链路断开连接后产生的事件。
        /// </summary>
        event EventHandler<LinkDisconnectedEventArgs> Disconnected;
        /// <summary>
        /// 链路接收到数据时产生的事件。
        /// </summary>
        event EventHandler<LinkDataReceiveEventArgs> DataReceived;

        /// <summary>
        /// 建立链路连接。
        /// </summary>
        bool Connect();
        /// <summary>
        /// 断开链路。
        /// </summary>
        bool Disconnect();
        /// <summary>
        /// 基于开始和长度从当前链路接收字节。
        /// </summary>
        /// <param name="buffer">接收数据的缓冲区。</param>
        /// <param name="offset">相对于buffer的偏移。</param>
        /// <param name="length">要读取的字节数。</param>
        /// <returns>接收到的字节数。</returns>
        int Receive(byte[] buffer, int offset, int length);
        /// <summary>
        /// 从链路接收字符串数据。
        /// </summary>
        string Receive();
        /// <summary>
        /// 基于开始和长度从当前链路发送字节。
        /// </summary>
        /// <param name="buffer">接收数据的缓冲区。</param>
        /// <param name="offset">相对于buffer的偏移。</param>
        /// <param name="length">要读取的字节数。</param>
        /// <returns>接收到的字节数。</returns>
        int Send(byte[] buffer, int offset, int length);
        /// <summary>
        /// 向链路发送字符串数据。
        /// </summary>
        /// <param name="data">发送的字符串数据。</param>
        int Send(string data);
        /// <summary>
        /// 通过链路向目标发送数据。
        /// </summary>
        /// <param name="target">目标，不同的链路目标要求不同，UDP的目标为IPEndPoint类型。</param>
        /// <param name="buffer">需要发送的数据缓冲。</param>
        /// <param name="offset">缓冲区的偏移量。</param>
        /// <param name="length">发送的数据长度。</param>
        /// <returns>返回实际发送的长度。</returns>
        int SendTo(object target, byte[] buffer, int offset, int length);
    }
}
