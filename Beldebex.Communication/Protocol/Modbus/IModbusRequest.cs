namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// 定义Modbus请求接口。
    /// </summary>
    public interface IModbusRequest
    {
        /// <summary>
        /// 从站地址。
        /// </summary>
        byte Addr { get; set; }
        /// <summary>
        /// 功能码。
        /// </summary>
        byte Code { get; set; }
        /// <summary>
        /// 起始地址，修订版请求使用RegOffset。
        /// </summary>
        ushort Reg { get; set; }
    }
}
