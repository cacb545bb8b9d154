namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Modbus响应类型。
    /// </summary>
    public enum ModbusResponseType
    {
        /// <summary>
        /// 读。
        /// </summary>
        Read,
        /// <summary>
        /// 写。
        /// </summary>
        Write,
        /// <summary>
        /// 异常。
        /// </summary>
        Exception,
    }
}
