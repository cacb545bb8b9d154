namespace Beldebex.Communication.Protocol.SecurePro
{
    /// <summary>
    /// SecurePro透传类型。
    /// </summary>
    public enum SecureProTransType
    {
        /// <summary>
        /// Modbus。
        /// </summary>
        Modbus = 0,
    }
}
