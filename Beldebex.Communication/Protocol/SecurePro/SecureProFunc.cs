namespace Beldebex.Communication.Protocol.SecurePro
{
    /// <summary>
    /// SecurePro操作功能码。
    /// </summary>
    public enum SecureProFunc
    {
        /// <summary>
        /// 透传命令。
        /// </summary>
        Tarns,
        /// <summary>
        /// 未知主动上报。
        /// </summary>
        Report
    }
}
