namespace Beldebex.Communication.Protocol.YModem
{
    /// <summary>
    /// YModem传输状态。
    /// </summary>
    public enum YModemState
    {
        /// <summary>
        /// 等待开始。
        /// </summary>
        WaitStart,
        /// <summary>
        /// 数据(数据包--EOT--EOT--终止包--ACK--结束)。
        /// </summary>
        Data,
        /// <summary>
        /// EOT-1。
        /// </summary>
        Eot1,
        /// <summary>
        /// EOT-2。
        /// </summary>
        Eot2,
        /// <summary>
        /// 最后的确认包。
        /// </summary>
        End
    }
}
