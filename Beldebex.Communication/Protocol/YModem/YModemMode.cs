namespace Beldebex.Communication.Protocol.YModem
{
    /// <summary>
    /// YModem传输模式。
    /// </summary>
    public enum YModemMode
    {
        /// <summary>
        /// XModem包含Protocol传输方式。
        /// </summary>
        XModemCheckSum,
        /// <summary>
        /// XModem包含Protocol传输方式，基于CRC。
        /// </summary>
        XModemCrc,
        /// <summary>
        /// YModem-1K包含Protocol传输方式，基于CRC。
        /// </summary>
        YModem1K,
    }
}
