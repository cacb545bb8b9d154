namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Modbus异常。
    /// </summary>
    public enum ModbusException
    {
        /// <summary>
        /// 无错误。
        /// </summary>
        None = 0,
        /// <summary>
        /// 非法功能或功能码不可用。
        /// </summary>
        IllegalFuntion = 1,
        /// <summary>
        /// 非法数据地址，指定所的数据地址在设备上不可用或该操作不对该数据地址执行。
        /// </summary>
        IllegalDataAddress = 2,
        /// <summary>
        /// 非法数据值，指定的数据值不可用。
        /// </summary>
        IllegalDataValue = 3,
        /// <summary>
        /// 从设备认可，但当前无法处理。
        /// </summary>
        SlaveDeviceFault = 4,
        /// <summary>
        /// 确认。
        /// </summary>
        Comifrm = 5,
        /// <summary>
        /// 从设备正处于执行命令的过程中。
        /// </summary>
        SlaveDeviceBusy = 6,
        /// <summary>
        /// 存储奇偶性错误。
        /// </summary>
        StoreParityError = 8,
        /// <summary>
        /// 通常表示网关问题。
        /// </summary>
        UnavailableGatewayPath = 10,
        /// <summary>
        /// 由网关发出的表示无法响应的信号。
        /// </summary>
        GatewayTargetDeviceResponseFail = 11,
        /// <summary>
        /// 不支持的功能。
        /// </summary>
        NotSupportFunction = 0x100,
        /// <summary>
        /// 请求超时。
        /// </summary>
        Timeout = 0x101,
        /// <summary>
        /// 会话错误。
        /// </summary>
        SessionError = 0x102,
    }
}
