using System;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 链路已连接事件参数。
    /// </summary>
    public class LinkConnectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 链路已断开事件参数。
    /// </summary>
    public class LinkDisconnectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 链路接收数据事件参数。
    /// </summary>
    public class LinkDataReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// 接收的数据。
        /// </summary>
        public byte[] Buffer { get; private set; }
        /// <summary>
        /// 数据长度。
        /// </summary>
        public int Length { get; private set; }

        public LinkDataReceiveEventArgs(byte[] buffer, int length)
        {
            Buffer = buffer;
            Length = length;
        }
    }
}
