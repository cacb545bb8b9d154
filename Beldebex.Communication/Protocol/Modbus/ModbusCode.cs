namespace Beldebex.Communication.Protocol.Modbus
{
    /// <summary>
    /// Modbus功能码。
    /// </summary>
    public enum ModbusCode : byte
    {
        /// <summary>
        /// 无。
        /// </summary>
        None = 0,
        /// <summary>
        /// 读线圈01。
        /// </summary>
        ReadCoilStatus01 = 1,
        /// <summary>
        /// 读输入状态02。
        /// </summary>
        ReadInputStatus = 2,
        /// <summary>
        /// 读寄存器03。
        /// </summary>
        ReadHoldRegs03 = 3,
        /// <summary>
        /// 读输入寄存器04。
        /// </summary>
        ReadInputRegs04 = 4,
        /// <summary>
        /// 写单个线圈05。
        /// </summary>
        WriteSingleCoil05 = 5,
        /// <summary>
        /// 写单个寄存器06。
        /// </summary>
        WriteSingleReg06 = 6,
        /// <summary>
        /// 写多个线圈15。
        /// </summary>
        WriteMultipleCoils = 15,
        /// <summary>
        /// 写多个寄存器10。
        /// </summary>
        WriteMultipleRegs10 = 16,
        /// <summary>
        /// 读文件记录20。
        /// </summary>
        ReadFileRecord = 20,
        /// <summary>
        /// 写文件记录21。
        /// </summary>
        WriteFileRecord = 21,
        /// <summary>
        /// 屏蔽寄存器写22。
        /// </summary>
        MaskWriteReg = 22,
        /// <summary>
        /// 读/写多个寄存器23。
        /// </summary>
        ReadWriteMultipleRegs = 23,


        /// <summary>
        /// 响应请求_读线圈异常。
        /// </summary>
        ReadCoilStatusExp = ReadCoilStatus01 | 0x80,
        /// <summary>
        /// 响应请求_读输入状态异常。
        /// </summary>
        ReadInputStatusExp = ReadInputStatus | 0x80,
        /// <summary>
        /// 响应请求_读寄存器异常83。
        /// </summary>
        ReadHoldingRegsExp83 = ReadHoldRegs03 | 0x80,
        /// <summary>
        /// 响应请求_读输入寄存器异常。
        /// </summary>
        ReadInputRegsExp = ReadInputRegs04 | 0x80,
        /// <summary>
        /// 响应请求_写单个线圈异常。
        /// </summary>
        WriteSingleCoilExp = WriteSingleCoil05 | 0x80,
        /// <summary>
        /// 响应请求_写单个寄存器异常86。
        /// </summary>
        WriteSingleRegExp86 = WriteSingleReg06 | 0x80,
        /// <summary>
        /// 响应请求_写多个线圈异常。
        /// </summary>
        WriteMultipleCoilsExp = WriteMultipleCoils | 0x80,
        /// <summary>
        /// 响应请求_写多个寄存器异常90。
        /// </summary>
        WriteMultipleRegsExp90 = WriteMultipleRegs10 | 0x80,
        /// <summary>
        /// 响应请求_读文件记录异常。
        /// </summary>
        ReadFileRecordExp = ReadFileRecord | 0x80,
        /// <summary>
        /// 响应请求_写文件记录异常。
        /// </summary>
        WriteFileRecordExp = WriteFileRecord | 0x80,
        /// <summary>
        /// 响应请求_屏蔽寄存器写异常。
        /// </summary>
        MaskWriteRegExp = MaskWriteReg | 0x80,
        /// <summary>
        /// 响应请求_读/写多个寄存器异常。
        /// </summary>
        ReadWriteMultipleRegsExp = ReadWriteMultipleRegs | 0x80,
    }
}
