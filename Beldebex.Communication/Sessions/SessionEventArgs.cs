/*
 * Defines the payloads that sessions and the session manager pass to their event handlers.
 * SessionEventArgs pairs a change type with the affected session; the other types carry nothing,
 * received bytes, or sent bytes or text. Values are set only in constructors, so handlers see a
 * fixed snapshot.
 */
using System;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 会话管理器事件参数。
    /// </summary>
    public class SessionEventArgs : EventArgs
    {
        /// <summary>
        /// 事件类型。
        /// </summary>
        public SessionEventType Type { get; private set; }
        /// <summary>
        /// 相关的会话。
        /// </summary>
        public ISession Session { get; private set; }

        public SessionEventArgs(SessionEventType type, ISession session)
        {
            Type = type;
            Session = session;
        }
    }

    /// <summary>
    /// 会话已经打开事件参数。
    /// </summary>
    public class SessionStartedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 会话已经关闭事件参数。
    /// </summary>
    public class SessionClosedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 会话接收数据事件参数，数据从Buffer的索引0开始。
    /// </summary>
    public class SessionDataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 接收的数据。
        /// </summary>
        public byte[] Buffer { get; private set; }
        /// <summary>
        /// 数据长度。
        /// </summary>
        public int Length { get; private set; }

        public SessionDataReceivedEventArgs(byte[] buffer, int length)
        {
            // The array is kept as passed; Length may be less than Buffer.Length, so only the
            // first Length bytes are data.
            Buffer = buffer;
            Length = length;
        }
    }

    /// <summary>
    /// 会话发送数据事件参数：发送字节时为Buffer与Length（数据从索引0开始），发送文本时为Text。
    /// </summary>
    public class SessionDataSentEventArgs : EventArgs
    {
        /// <summary>
        /// 发送的数据，发送文本时为null。
        /// </summary>
        public byte[] Buffer { get; private set; }
        /// <summary>
        /// 数据长度。
        /// </summary>
        public int Length { get; private set; }
        /// <summary>
        /// 发送的文本，发送字节时为null。
        /// </summary>
        public string Text { get; private set; }

        public SessionDataSentEventArgs(byte[] buffer, int length)
        {
            // Buffer is kept as passed and Text stays null; UartSession passes a fresh copy
            // holding exactly the sent bytes.
            Buffer = buffer;
            Length = length;
        }

        public SessionDataSentEventArgs(string text)
        {
            Text = text;
            // Length here counts the characters of the text, not encoded bytes, and Buffer stays
            // null; a null text throws when Length is read.
            Length = text.Length;
        }
    }

    /// <summary>
    /// 会话所用链路的信息（ISession.LinkInfoDict）。
    /// </summary>
    public class SessionInfo
    {
    }
}
