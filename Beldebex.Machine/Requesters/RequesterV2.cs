/*
 * Describes a version-2 Modbus register map for a device and its tool channels, and uses it to
 * bind settings and to send a few direct commands. The map is held in two parallel tables of
 * public fields. ModbusRegisterEx request descriptors carry a display name, start address, read
 * function code, write function code and register count. ModbusRegister descriptors carry a name,
 * address, register count and access mode. BindSettings assigns request descriptors to the Request
 * property of a device's settings, and to a tool's settings chosen by the tool's concrete type.
 * Find, FindAsync and TryReadVesionAsync read holding registers straight from a session with
 * function 03. ReturnToFactory, Switch and SaveParameter, and their async twins, write one
 * register with function 06 to the slave address the device reports, while GetRegisterOffset and
 * GetRegister turn a channel number and tool type into a per-channel register address.
 */
using System;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;

namespace Beldebex.Machine.Requesters
{
    /// <summary>
    /// 信息请求类
    /// </summary>
    public class RequesterV2 : IRequester
    {
        #region Fiields

        /// <summary>
        /// Protocol version string reported by this requester. It is virtual, so a derived
        /// requester can report its own value while inheriting all the register tables below.
        /// </summary>
        public virtual string Version => "2";
        /// <summary>
        /// Write-only descriptor for register 0x0001: the read code is null and the write code is
        /// function 06, one register wide. ReturnToFactory and ReturnToFactoryAsync do not go
        /// through this field; they build their own function-06 write to the same address with the
        /// value 0xFF00, so changing the address here does not change what those methods send.
        /// </summary>
        public ModbusRegisterEx ReturnToFactoryReq = new ModbusRegisterEx("恢复出厂", 0x0001, null, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 型号请求
        /// </summary>
        public ModbusRegisterEx ModelReq = new ModbusRegisterEx("型号", 0x0002, ModbusCode.ReadHoldRegs03, null, 5);

        /// <summary>
        /// 软件版本请求
        /// </summary>
        public ModbusRegisterEx SoftwareVersionReq = new ModbusRegisterEx("软件版本", 0x0007, ModbusCode.ReadHoldRegs03, null, 3);

        /// <summary>
        /// 语言请求
        /// </summary>
        public ModbusRegisterEx LanguageReq = new ModbusRegisterEx("语言", 0x000A, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 单位请求
        /// </summary>
        public ModbusRegisterEx UnitReq = new ModbusRegisterEx("单位", 0x000B, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 密码请求
        /// </summary>
        public ModbusRegisterEx PasswordReq = new ModbusRegisterEx("密码", 0x000C, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 地址请求
        /// </summary>
        public ModbusRegisterEx AddressReq = new ModbusRegisterEx("地址", 0x000D, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 页面请求
        /// </summary>
        public ModbusRegisterEx UiPageReq = new ModbusRegisterEx("UI界面", 0x000E, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 声音请求
        /// </summary>
        public ModbusRegisterEx SoundStateReq = new ModbusRegisterEx("讯响开关", 0x000F, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 全部运行开关
        /// </summary>
        public ModbusRegisterEx SwitchReq = new ModbusRegisterEx("总开关", 0x0010, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 通道类型
        /// </summary>
        public ModbusRegisterEx ToolTypesReq = new ModbusRegisterEx("通道类型", 0x0011, ModbusCode.ReadHoldRegs03, null, 3);

        /// <summary>
        /// 协议版本
        /// </summary>
        public ModbusRegisterEx ProtocolVersionReq = new ModbusRegisterEx("协议版本", 0x001E, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 保存参数
        /// </summary>
        public ModbusRegisterEx SaveParamReq = new ModbusRegisterEx("保存参数", 0x001F, null, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 开关
        /// </summary>
        public ModbusRegisterEx ToolSwitchReq = new ModbusRegisterEx("开关", 0x0020, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 设定工作模式: 0恒温 1功率
        /// </summary>
        public ModbusRegisterEx SetWorkStateReq = new ModbusRegisterEx("设定工作状态", 0x0021, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 设定温度
        /// </summary>
        public ModbusRegisterEx SetTempReq = new ModbusRegisterEx("设定温度", 0x0022, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 设定风量
        /// </summary>
        public ModbusRegisterEx SetAirLevelReq = new ModbusRegisterEx("设定风量", 0x0023, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 设定百分比
        /// </summary>
        public ModbusRegisterEx SetPecentReq = new ModbusRegisterEx("设置百分比", 0x0024, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 设定工作时间
        /// </summary>
        public ModbusRegisterEx SetWorkTimeReq = new ModbusRegisterEx("工作时间", 0x0025, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 型号
        /// </summary>
        public ModbusRegisterEx ToolModelReq = new ModbusRegisterEx("工具型号", 0x0034, ModbusCode.ReadHoldRegs03, null, 5);

        /// <summary>
        /// 用户补偿温度值
        /// </summary>
        public ModbusRegisterEx UserCompensateTempReq = new ModbusRegisterEx("用户补偿", 0x0040, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 参数锁定
        /// </summary>
        public ModbusRegisterEx ParamLockReq = new ModbusRegisterEx("参数锁定", 0x0041, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 保存参数
        /// </summary>
        public ModbusRegisterEx ToolSaveParamReq = new ModbusRegisterEx("保存参数", 0x0042, null, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 待机温度
        /// </summary>
        public ModbusRegisterEx StandbyTempReq = new ModbusRegisterEx("待机温度", 0x0043, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 休眠温度
        /// </summary>
        public ModbusRegisterEx SleepTempReq = new ModbusRegisterEx("休眠温度", 0x0044, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 待机延迟时间
        /// </summary>
        public ModbusRegisterEx StandbyTimeReq = new ModbusRegisterEx("待机时间", 0x0045, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 休眠延迟时间
        /// </summary>
        public ModbusRegisterEx SleepTimeReq = new ModbusRegisterEx("休眠时间", 0x0046, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 高温转小功率模式解锁 0不锁定 1锁定
        /// </summary>
        public ModbusRegisterEx HighTempModeReq = new ModbusRegisterEx("高温模式", 0x0047, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 高温度偏离报警 0关闭 1打开
        /// </summary>
        public ModbusRegisterEx AlarmTempOffseUpperReq = new ModbusRegisterEx("高温度偏离报警", 0x0048, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 低温度偏离报警 0关闭 1打开
        /// </summary>
        public ModbusRegisterEx AlarmTempOffseLowerReq = new ModbusRegisterEx("低温度偏离报警", 0x0049, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 送锡模式
        /// </summary>
        public ModbusRegisterEx TinFeedModeReq = new ModbusRegisterEx("送锡模式", 0x004A, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 送锡使用模式: 0检测模式 1大功率模式 2恒温模式
        /// </summary>
        public ModbusRegisterEx TinFeedUseModeReq = new ModbusRegisterEx("使用模式", 0x004B, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 送锡速度 1：极慢 2：慢 3：较慢 4：中 5：较快 6:快 7：极快
        /// </summary>
        public ModbusRegisterEx TinFeedSpeedReq = new ModbusRegisterEx("送锡速度", 0x004C, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 送锡长度
        /// </summary>
        public ModbusRegisterEx TinFeedLengthReq = new ModbusRegisterEx("送锡长度", 0x004D, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 送锡间隔
        /// </summary>
        public ModbusRegisterEx TinFeedIntervalReq = new ModbusRegisterEx("送锡间隔", 0x004F, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 回锡长度
        /// </summary>
        public ModbusRegisterEx ReturnTinLengthReq = new ModbusRegisterEx("回锡长度", 0x0050, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 离子平衡度偏离报警值
        /// </summary>
        public ModbusRegisterEx IonBalanceAlarmOffsetReq = new ModbusRegisterEx("离子平衡度偏离报警值", 0x0051, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 自动清扫周期
        /// </summary>
        public ModbusRegisterEx AutoCleanPeriodReq = new ModbusRegisterEx("自动清扫周期", 0x0052, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷1温度
        /// </summary>
        public ModbusRegisterEx Quick1TempReq = new ModbusRegisterEx("快捷1温度", 0x0060, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷2温度
        /// </summary>
        public ModbusRegisterEx Quick2TempReq = new ModbusRegisterEx("快捷2温度", 0x0061, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷3温度
        /// </summary>
        public ModbusRegisterEx Quick3TempReq = new ModbusRegisterEx("快捷3温度", 0x0062, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷1风量
        /// </summary>
        public ModbusRegisterEx Quick1AirLevelReq = new ModbusRegisterEx("快捷1风量", 0x0063, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷2风量
        /// </summary>
        public ModbusRegisterEx Quick2AirLevelReq = new ModbusRegisterEx("快捷2风量", 0x0064, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷3风量
        /// </summary>
        public ModbusRegisterEx Quick3AirLevelReq = new ModbusRegisterEx("快捷3风量", 0x0065, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷1时间
        /// </summary>
        public ModbusRegisterEx Quick1WorkTimeReq = new ModbusRegisterEx("快捷1时间", 0x0066, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷2时间
        /// </summary>
        public ModbusRegisterEx Quick2WorkTimeReq = new ModbusRegisterEx("快捷2时间", 0x0067, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 快捷3时间
        /// </summary>
        public ModbusRegisterEx Quick3WorkTimeReq = new ModbusRegisterEx("快捷3时间", 0x0068, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 实际温度
        /// </summary>
        public ModbusRegisterEx RealTempReq = new ModbusRegisterEx("实际温度", 0x0080, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 外部温度
        /// </summary>
        public ModbusRegisterEx ExternalTempReq = new ModbusRegisterEx("外部温度", 0x0081, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 气压力值
        /// </summary>
        public ModbusRegisterEx AirPressureValueReq = new ModbusRegisterEx("气压力值", 0x0082, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 离子平衡度
        /// </summary>
        public ModbusRegisterEx IonBalanceReq = new ModbusRegisterEx("离子平衡度", 0x0083, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 环境温度
        /// </summary>
        public ModbusRegisterEx EnviromentTempReq = new ModbusRegisterEx("环境温度", 0x0084, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 环境湿度
        /// </summary>
        public ModbusRegisterEx EnviromentHumidityReq = new ModbusRegisterEx("环境湿度", 0x0085, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 报错信息
        /// </summary>
        public ModbusRegisterEx ErrorInfoReq = new ModbusRegisterEx("报错信息", 0x008A, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// ESD接地状态
        /// </summary>
        public ModbusRegisterEx EsdStateReq = new ModbusRegisterEx("ESD状态", 0x008B, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 工作状态
        /// </summary>
        public ModbusRegisterEx WorkStateReq = new ModbusRegisterEx("工作状态", 0x008C, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 总工作时间
        /// </summary>
        public ModbusRegisterEx TotalWorkTimeReq = new ModbusRegisterEx("累计工作时间", 0x008D, ModbusCode.ReadHoldRegs03, null, 2);

        /// <summary>
        /// 总错误次数
        /// </summary>
        public ModbusRegisterEx TotalErrorCountReq = new ModbusRegisterEx("累计错误次数", 0x008F, ModbusCode.ReadHoldRegs03, null, 2);

        /// <summary>
        /// 总待机次数
        /// </summary>
        public ModbusRegisterEx TotalStandbyCountReq = new ModbusRegisterEx("累计待机次数", 0x0091, ModbusCode.ReadHoldRegs03, null, 2);

        /// <summary>
        /// 总休眠次数
        /// </summary>
        public ModbusRegisterEx TotalSleepCountReq = new ModbusRegisterEx("累计休眠次数", 0x0093, ModbusCode.ReadHoldRegs03, null, 2);
        
        /// <summary>
        /// 吸笔状态
        /// </summary>
        public ModbusRegisterEx SuctionPenStateReq = new ModbusRegisterEx("吸笔状态", 0x00C0, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 功率
        /// </summary>
        public ModbusRegisterEx PowerPercentReq = new ModbusRegisterEx("功率", 0x00C2, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 校准密码
        /// </summary>
        public ModbusRegisterEx CalibrationPasswordReq = new ModbusRegisterEx("校准密码", 0x00D0, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 校准高端AD值
        /// </summary>
        public ModbusRegisterEx CalibrationThAdReq = new ModbusRegisterEx("校准高端AD值", 0x00D1, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 校准低端AD值
        /// </summary>
        public ModbusRegisterEx CalibrationTlAdReq = new ModbusRegisterEx("校准低端AD值", 0x00D2, ModbusCode.ReadHoldRegs03, null, 1);

        /// <summary>
        /// 校准高端温度
        /// </summary>
        public ModbusRegisterEx CalibrationThTempReq = new ModbusRegisterEx("校准高端温度", 0x00D3, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 校准低端温度
        /// </summary>
        public ModbusRegisterEx CalibrationTlTempReq = new ModbusRegisterEx("校准低端温度", 0x00D4, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 校准高端设定温度
        /// </summary>
        public ModbusRegisterEx CalibrationThSetTempReq = new ModbusRegisterEx("校准高端设定温度", 0x00D5, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 校准低端设定温度
        /// </summary>
        public ModbusRegisterEx CalibrationTlSetTempReq = new ModbusRegisterEx("校准低端设定温度", 0x00D6, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 校准设置
        /// </summary>
        public ModbusRegisterEx CalibrationSetReq = new ModbusRegisterEx("校准设置", 0x00D7, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 外设运行
        /// 运行/停止设定值 D0：吸笔 D1：温度曲线  D2:风量曲线 D7：发送曲线到机器
        /// </summary>
        public ModbusRegisterEx PeripheralRunReq = new ModbusRegisterEx("外设运行", 0x00F0, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 曲线运行数据
        /// 已运行温度次数/已运行风量次数/总运行次数
        /// </summary>
        public ModbusRegisterEx ProfileRunDataReq = new ModbusRegisterEx("曲线运行数据", 0x00FA, ModbusCode.ReadHoldRegs03, null, 3);

        /// <summary>
        /// 工作曲线号
        /// 不同曲线参数存储器编号
        /// </summary>
        public ModbusRegisterEx WorkProfileIdReq = new ModbusRegisterEx("工作曲线号", 0x00FB, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// 曲线参数
        /// </summary>
        public ModbusRegisterEx ProfileParamReq = new ModbusRegisterEx("曲线参数", 0x00FC, ModbusCode.ReadHoldRegs03, ModbusCode.WriteMultipleRegs10, 14);

        #endregion

        #region Registers

        /// <summary>
        /// 恢复出厂
        /// </summary>
        public readonly ModbusRegister ReturnToFactoryRegister = new ModbusRegister("恢复出厂", 0x0001, 0x0001, ModbusRegisterMode.Write);

        /// <summary>
        /// 设备型号
        /// </summary>
        public readonly ModbusRegister DeviceModelRegister = new ModbusRegister("设备型号", 0x0002, 0x0005, ModbusRegisterMode.Read);

        /// <summary>
        /// 软件版本
        /// </summary>
        public readonly ModbusRegister SoftwareVersionRegister = new ModbusRegister("设备版本", 0x0007, 0x0003, ModbusRegisterMode.Read);

        /// <summary>
        /// 设备语言
        /// </summary>
        public readonly ModbusRegister LanguageRegister = new ModbusRegister("设备语言", 0x000A, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 温度单位
        /// </summary>
        public readonly ModbusRegister TemperatureUnitRegister = new ModbusRegister("温度单位", 0x000B, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 登录密码
        /// </summary>
        public readonly ModbusRegister PasswordRegister = new ModbusRegister("登录密码", 0x000C, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 从机地址
        /// </summary>
        public readonly ModbusRegister AddressRegister = new ModbusRegister("从机地址", 0x000D, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// UI界面
        /// </summary>
        public readonly ModbusRegister UiPageRegister = new ModbusRegister("UI界面", 0x000E, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 讯响开关
        /// </summary>
        public readonly ModbusRegister SoundRegister = new ModbusRegister("讯响开关", 0x000F, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 全部运行
        /// </summary>
        public readonly ModbusRegister SwitchRegister = new ModbusRegister("全部运行", 0x0010, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 工具类型
        /// </summary>
        public readonly ModbusRegister ToolTypeRegister = new ModbusRegister("通道类型", 0x0011, 0x0003, ModbusRegisterMode.Read);

        /// <summary>
        /// 时间日期
        /// </summary>
        public readonly ModbusRegister DateTimeRegister = new ModbusRegister("日期时间", 0x0014, 0x0004, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 协议版本
        /// </summary>
        public readonly ModbusRegister ProtocolVersionRegister = new ModbusRegister("协议版本", 0x001E, 0x0001, ModbusRegisterMode.Read);

        /// <summary>
        /// 保存参数
        /// </summary>
        public readonly ModbusRegister SaveParameterRegister = new ModbusRegister("保存参数", 0x001F, 0x0001, ModbusRegisterMode.Write);

        /// <summary>
        /// 开关
        /// </summary>
        public readonly ModbusRegister ToolSwitchRegister = new ModbusRegister("运行开关", 0x0020, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 设定温度
        /// </summary>
        public readonly ModbusRegister SetTempRegister = new ModbusRegister("设定温度", 0x0022, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 设定风量
        /// </summary>
        public readonly ModbusRegister SetAirLevelRegister = new ModbusRegister("设定风量", 0x0023, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 设定百分比
        /// </summary>
        public readonly ModbusRegister SetPercentRegister = new ModbusRegister("设定百分比", 0x0024, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 运行倒计时
        /// </summary>
        public readonly ModbusRegister RunCountdownRegister = new ModbusRegister("运行倒计时", 0x0025, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 最小温度
        /// </summary>
        public readonly ModbusRegister MinTempRegister = new ModbusRegister("最小温度", 0x0026, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 最大温度
        /// </summary>
        public readonly ModbusRegister MaxTempRegister = new ModbusRegister("最大温度", 0x0027, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 温度误差
        /// </summary>
        public readonly ModbusRegister TempErrorRegister = new ModbusRegister("温度误差", 0x0028, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 额定电压
        /// </summary>
        public readonly ModbusRegister RatedVoltageRegister = new ModbusRegister("额定电压", 0x0029, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 额定功率
        /// </summary>
        public readonly ModbusRegister RatedPowerRegister = new ModbusRegister("额定功率", 0x002A, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 发热芯个数
        /// </summary>
        public readonly ModbusRegister HeaterCountRegister = new ModbusRegister("发热芯个数", 0x002B, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 工具型号
        /// </summary>
        public readonly ModbusRegister ToolModelRegister = new ModbusRegister("工具型号", 0x0034, 0x0005, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 用户补偿温度值
        /// </summary>
        public readonly ModbusRegister UserCompensteRegister = new ModbusRegister("用户补偿", 0x0040, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 参数锁定
        /// </summary>
        public readonly ModbusRegister ParameterLockRegister = new ModbusRegister("参数锁定", 0x0041, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 参数保存
        /// </summary>
        public readonly ModbusRegister ParameterSaveRegister = new ModbusRegister("参数保存", 0x0042, 0x0001, ModbusRegisterMode.Write);

        /// <summary>
        /// 待机温度
        /// </summary>
        public readonly ModbusRegister StandbyTempRegister = new ModbusRegister("待机温度", 0x0043, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 休眠温度
        /// </summary>
        public readonly ModbusRegister SleepTempRegister = new ModbusRegister("休眠温度", 0x0044, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 待机延迟
        /// </summary>
        public readonly ModbusRegister StandbyOnDelayRegister = new ModbusRegister("待机延时", 0x0045, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 休眠延迟
        /// </summary>
        public readonly ModbusRegister SleepOnDelayRegister = new ModbusRegister("休眠延时", 0x0046, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 高温模式
        /// </summary>
        public readonly ModbusRegister HighTempModeRegister = new ModbusRegister("高温模式", 0x0047, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 温度偏离报警
        /// </summary>
        public readonly ModbusRegister AlaramTempOffsetRegister = new ModbusRegister("温度偏离报警", 0x0048, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷1温度
        /// </summary>
        public readonly ModbusRegister QuickTemp1Register = new ModbusRegister("快捷1温度", 0x0060, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷2温度
        /// </summary>
        public readonly ModbusRegister QuickTemp2Register = new ModbusRegister("快捷2温度", 0x0061, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷3温度
        /// </summary>
        public readonly ModbusRegister QuickTemp3Register = new ModbusRegister("快捷3温度", 0x0062, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷1风量
        /// </summary>
        public readonly ModbusRegister QuickAirLevel1Register = new ModbusRegister("快捷1风量", 0x0063, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷2风量
        /// </summary>
        public readonly ModbusRegister QuickAirLevel2Register = new ModbusRegister("快捷2风量", 0x0064, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷3风量
        /// </summary>
        public readonly ModbusRegister QuickAirLevel3Register = new ModbusRegister("快捷3风量", 0x0065, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷1时间
        /// </summary>
        public readonly ModbusRegister QuickTime1Register = new ModbusRegister("快捷1时间", 0x0066, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷2时间
        /// </summary>
        public readonly ModbusRegister QuickTime2Register = new ModbusRegister("快捷2时间", 0x0067, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷3时间
        /// </summary>
        public readonly ModbusRegister QuickTime3Register = new ModbusRegister("快捷3时间", 0x0068, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷电压1
        /// </summary>
        public readonly ModbusRegister QuickVoltage1Register = new ModbusRegister("快捷电压1", 0x0070, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷电压2
        /// </summary>
        public readonly ModbusRegister QuickVoltage2Register = new ModbusRegister("快捷电压2", 0x0071, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷电压3
        /// </summary>
        public readonly ModbusRegister QuickVoltage3Register = new ModbusRegister("快捷电压3", 0x0072, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷电流1
        /// </summary>
        public readonly ModbusRegister QuickCurrent1Register = new ModbusRegister("快捷电流1", 0x0073, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷电流2
        /// </summary>
        public readonly ModbusRegister QuickCurrent2Register = new ModbusRegister("快捷电流2", 0x0074, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷电流3
        /// </summary>
        public readonly ModbusRegister QuickCurrent3Register = new ModbusRegister("快捷电流3", 0x0075, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷OVP1
        /// </summary>
        public readonly ModbusRegister QuickOvp1Register = new ModbusRegister("快捷OVP1", 0x0076, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷OVP2
        /// </summary>
        public readonly ModbusRegister QuickOvp2Register = new ModbusRegister("快捷OVP2", 0x0077, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷OVP3
        /// </summary>
        public readonly ModbusRegister QuickOvp3Register = new ModbusRegister("快捷OVP3", 0x0078, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷OCP1
        /// </summary>
        public readonly ModbusRegister QuickOcp1Register = new ModbusRegister("快捷OCP1", 0x0079, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷OCP2
        /// </summary>
        public readonly ModbusRegister QuickOcp2Register = new ModbusRegister("快捷OCP2", 0x007A, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 快捷OCP3
        /// </summary>
        public readonly ModbusRegister QuickOcp3Register = new ModbusRegister("快捷OCP3", 0x007B, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 实际温度
        /// </summary>
        public readonly ModbusRegister RealTempRegister = new ModbusRegister("实际温度", 0x0080, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 气压力值
        /// </summary>
        public readonly ModbusRegister AirPressureRegister = new ModbusRegister("气压力值", 0x0082, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 离子平衡度
        /// </summary>
        public readonly ModbusRegister IonEquilibriumRegister = new ModbusRegister("离子平衡度", 0x0083, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 环境温度
        /// </summary>
        public readonly ModbusRegister EnviromentTempRegister = new ModbusRegister("环境温度", 0x0084, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 环境湿度
        /// </summary>
        public readonly ModbusRegister EnviromentHumidityRegister = new ModbusRegister("环境湿度", 0x0085, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 报错信息
        /// </summary>
        public readonly ModbusRegister ErrorInfomationRegister = new ModbusRegister("报错信息", 0x008A, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// ESD接地状态
        /// </summary>
        public readonly ModbusRegister EsdStateRegister = new ModbusRegister("ESD接地状态", 0x008B, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 工作状态
        /// </summary>
        public readonly ModbusRegister WorkStateRegister = new ModbusRegister("工作状态", 0x008C, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 总工作时间（锁在参数锁定上）
        /// </summary>
        public readonly ModbusRegister TotalWorkTimeRegister = new ModbusRegister("总工作时间", 0x008D, 0x0002, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 总错误次数
        /// </summary>
        public readonly ModbusRegister TotalErrorCountRegister = new ModbusRegister("总错误次数", 0x008F, 0x0002, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 总待机次数
        /// </summary>
        public readonly ModbusRegister TotalStandbyRegister = new ModbusRegister("总待机次数", 0x0091, 0x0002, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 总休眠次数
        /// </summary>
        public readonly ModbusRegister TotalSleepRegister = new ModbusRegister("总休眠次数", 0x0093, 0x0002, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 总焊点个数（锁在参数锁定上）
        /// 焊点个数=脚踏开关次数
        /// </summary>
        public readonly ModbusRegister TotalSolderJointCountRegister = new ModbusRegister("总焊点个数", 0x0095, 0x0002, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 实际电压
        /// </summary>
        public readonly ModbusRegister RealVoltageRegister = new ModbusRegister("实际电压", 0x00A0, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 实际电流
        /// </summary>
        public readonly ModbusRegister RealCurrentRegister = new ModbusRegister("实际电流", 0x00A1, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 吸笔开关
        /// </summary>
        public readonly ModbusRegister SuctionPenRegister = new ModbusRegister("吸笔开关", 0x00C0, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 校准密码
        /// </summary>
        public readonly ModbusRegister CalibrationPasswordRegister = new ModbusRegister("校准密码", 0x00D0, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 校准高端AD值
        /// </summary>
        public readonly ModbusRegister CalibrationThAdValueRegister = new ModbusRegister("TH AD值", 0x00D1, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 校准低端AD值
        /// </summary>
        public readonly ModbusRegister CalibrationTlAdValueRegister = new ModbusRegister("TL AD值", 0x00D2, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 校准高端温度
        /// </summary>
        public readonly ModbusRegister CalibrationThTempRegister = new ModbusRegister("TH温度值", 0x00D3, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 校准低端温度
        /// </summary>
        public readonly ModbusRegister CalibrationTlTempRegister = new ModbusRegister("TL温度值", 0x00D4, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 外设运行
        /// 运行/停止设定值 D0：吸笔 D1：温度曲线  D2:风量曲线 D7：发送曲线到机器
        /// </summary>
        public readonly ModbusRegister PeripheralRunRegister = new ModbusRegister("外设运行", 0x00F0, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 曲线运行数据
        /// 已运行温度次数/已运行风量次数/总运行次数
        /// </summary>
        public readonly ModbusRegister ProfileRunDataRegister = new ModbusRegister("曲线运行数据", 0x00FA, 0x0003, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 工作曲线号
        /// 不同曲线参数存储器编号
        /// </summary>
        public readonly ModbusRegister WorkProfileIdRegister = new ModbusRegister("工作曲线号", 0x00FB, 0x0001, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 曲线参数
        /// </summary>
        public readonly ModbusRegister ProfileParameterRegister = new ModbusRegister("曲线参数", 0x00FC, 0x000E, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// GUID
        /// </summary>
        public readonly ModbusRegister GuidRegister = new ModbusRegister("GUID", 0x1FFF, 0x0008, ModbusRegisterMode.ReadWrite);

        #endregion

        #region Constractors

        /// <summary>
        /// Empty constructor. Every descriptor field above is set by its field initializer, and
        /// those initializers run for each new RequesterV2, so no setup call is needed before
        /// BindSettings or the command methods.
        /// </summary>
        public RequesterV2()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// 绑定请求
        /// </summary>
        public void BindSettings(IDevice device)
        {
            // Attaches device-level descriptors by assigning each setting's Request, replacing
            // whatever was there. The model descriptor covers five registers from 0x0002, the same
            // range Find and FindAsync read directly. A null device, or a null setting on it,
            // throws NullReferenceException at the first assignment that dereferences it.
            device.Model.Request = ModelReq;
            // Software version is three read-only registers from 0x0007, directly after the five
            // model registers 0x0002 through 0x0006.
            device.SoftwareVersion.Request = SoftwareVersionReq;
            // Language, unit, address, page and sound descriptors are each a single register
            // carrying both a read code (03) and a write code (06).
            device.Language.Request = LanguageReq;
            // Unit is register 0x000B, between language at 0x000A and password at 0x000C.
            device.Unit.Request = UnitReq;
            // The address setting is bound to register 0x000D. Its Value is also what
            // ReturnToFactory, Switch and SaveParameter narrow to a byte and use as the Modbus
            // slave address, so the value held there decides which slave those commands reach.
            device.Address.Request = AddressReq;
            // UiPage is bound here unconditionally. BindSettings(ITool) for a PreheaterTool clears
            // this Request again and drops the setting from DetailSettings, so for a device
            // hosting a preheater this device binding must run before the tool binding, or the
            // page setting comes back.
            device.UiPage.Request = UiPageReq;
            // Sound state is register 0x000F, immediately before the device-wide switch at 0x0010
            // that Switch writes directly.
            device.SoundState.Request = SoundStateReq;
            // ToolTypes spans three registers from 0x0011 and has no write code, so this
            // descriptor gives the setting no write path.
            device.ToolTypes.Request = ToolTypesReq;
            // Protocol version lives at 0x001E, one register, the same address TryReadVesionAsync
            // reads directly.
            device.ProtocolVersion.Request = ProtocolVersionReq;
        }

        /// <summary>
        /// 绑定请求
        /// </summary>
        public void BindSettings(ITool tool)
        {
            // Chooses the binding by the tool's runtime type, testing SolderTool, AirTool,
            // IonizerTool and PreheaterTool in that order. The first match wins; a tool of any
            // other type, or a null tool, matches no is test and is left unbound without an error.
            // Each branch assigns only the settings that tool type exposes.
            if (tool is SolderTool)
            {
                // The as cast cannot yield null here, because the is test above has already
                // matched the same type.
                var item = tool as SolderTool;

                // SetTempReq is register 0x0022, read with 03 and written with 06.
                item.SetTemp.Request = SetTempReq;
                // ToolModelReq reads five registers from 0x0034, the tool-level counterpart of the
                // device model read at 0x0002.
                item.Model.Request = ToolModelReq;
                // User temperature compensation is register 0x0040, the first of the tool
                // parameters in the 0x0040 range.
                item.CompensateTemp.Request = UserCompensateTempReq;
                // IsLockTemp is bound to the parameter-lock register 0x0041, the same descriptor
                // the other tool types bind to their lock settings.
                item.IsLockTemp.Request = ParamLockReq;
                item.StandbyTemp.Request = StandbyTempReq;
                // Standby and sleep delays map to registers 0x0045 and 0x0046; the standby
                // temperature at 0x0043 sits just before them.
                item.StandbyOnDelay.Request = StandbyTimeReq;
                item.SleepOnDelay.Request = SleepTimeReq;
                // AlarmTemp is bound to the upper-offset alarm register 0x0048.
                item.AlarmTemp.Request = AlarmTempOffseUpperReq;
                // The three quick temperature presets occupy the consecutive registers 0x0060,
                // 0x0061 and 0x0062.
                item.QuickTemp1.Request = Quick1TempReq;
                item.QuickTemp2.Request = Quick2TempReq;
                item.QuickTemp3.Request = Quick3TempReq;
                // Measured temperature, error code and work state are bound to descriptors at
                // 0x0080, 0x008A and 0x008C that have no write code.
                item.Temp.Request = RealTempReq;
                item.Error.Request = ErrorInfoReq;
                // WorkState reads 0x008C, the register just after the ESD state at 0x008B.
                item.WorkState.Request = WorkStateReq;
            }
            else if (tool is AirTool)
            {
                // As in the solder branch, the preceding is test ensures this cast yields an
                // AirTool.
                var item = tool as AirTool;

                // AirTool binds the widest set: model, measured and set temperature, air level,
                // work time, run switch and suction pen, then the nine quick presets.
                item.Model.Request = ToolModelReq;
                item.Temp.Request = RealTempReq;
                item.SetTemp.Request = SetTempReq;
                // The air-level setpoint 0x0023 is also bound for the ionizer, so both tool types
                // share this descriptor.
                item.SetAirLevel.Request = SetAirLevelReq;
                // SetWorkTimeReq sits at 0x0025, directly after set temperature 0x0022, air level
                // 0x0023 and percent 0x0024.
                item.SetWorkTime.Request = SetWorkTimeReq;
                // The per-tool run switch uses 0x0020, separate from the device-wide switch at
                // 0x0010 that Switch writes.
                item.Switch.Request = ToolSwitchReq;
                // The suction pen state at 0x00C0 is bound only in this hot-air branch.
                item.SuctionPenSwitch.Request = SuctionPenStateReq;
                // Quick presets are bound as triples per slot. Slot n uses temperature 0x005F+n,
                // air level 0x0062+n and work time 0x0065+n; for slot 2 that gives 0x0061, 0x0064
                // and 0x0067.
                item.QuickTemp1.Request = Quick1TempReq;
                item.QuickAirLevel1.Request = Quick1AirLevelReq;
                item.QuickWorkTime1.Request = Quick1WorkTimeReq;
                item.QuickTemp2.Request = Quick2TempReq;
                item.QuickAirLevel2.Request = Quick2AirLevelReq;
                item.QuickWorkTime2.Request = Quick2WorkTimeReq;
                item.QuickTemp3.Request = Quick3TempReq;
                item.QuickAirLevel3.Request = Quick3AirLevelReq;
                item.QuickWorkTime3.Request = Quick3WorkTimeReq;
                item.CompensateTemp.Request = UserCompensateTempReq;
                // ParameterLock here is the same 0x0041 register that the solder and preheater
                // tools bind as IsLockTemp and the ionizer binds as IsLockParam.
                item.ParameterLock.Request = ParamLockReq;
                // Profile selection and profile parameters are bound only for the hot-air tool.
                // ProfileParamReq covers 14 registers and is written with function 16, not 06.
                item.WorkProfileId.Request = WorkProfileIdReq;
                item.ProfileParam.Request = ProfileParamReq;
                // Error code register 0x008A. Each of the four branches binds its tool's Error
                // setting to this same descriptor.
                item.Error.Request = ErrorInfoReq;
            }
            else if (tool is IonizerTool)
            {
                var item = tool as IonizerTool;

                // The ionizer shares the common model, air level, switch and lock descriptors. It
                // adds its own ion-balance reading at 0x0083 (read only), plus the alarm offset at
                // 0x0051 and the cleaning period at 0x0052, both writable.
                item.Model.Request = ToolModelReq;
                // SetAirLevel uses the same 0x0023 register as the hot-air tool's air-level
                // setpoint.
                item.SetAirLevel.Request = SetAirLevelReq;
                item.IonBalance.Request = IonBalanceReq;
                item.IonAlarmOffset.Request = IonBalanceAlarmOffsetReq;
                item.CleanPeriod.Request = AutoCleanPeriodReq;
                // Run switch at 0x0020, shared with the hot-air tool and the preheater.
                item.Switch.Request = ToolSwitchReq;
                item.IsLockParam.Request = ParamLockReq;
                item.Error.Request = ErrorInfoReq;
                // The lifetime counters are two registers each. Work time covers 0x008D and
                // 0x008E, and the error count starts right after at 0x008F, so the counter
                // addresses step by two.
                item.TotalWorkTime.Request = TotalWorkTimeReq;
                // Total error count covers 0x008F and 0x0090. Among the four branches, only the
                // ionizer binds the lifetime counters.
                item.TotalErrorCount.Request = TotalErrorCountReq;
            }
            else if (tool is PreheaterTool)
            {
                // The preheater binding also edits its owner device, reached through tool rather
                // than the cast item. OnwerDevice must be non-null, or the next line throws.
                var item = tool as PreheaterTool;
                // Clears the device's UI page request set by BindSettings(IDevice); rebinding the
                // device afterwards would set it again.
                tool.OnwerDevice.UiPage.Request = null;
                // The null-conditional skips the removal when DetailSettings is null; otherwise
                // the UiPage setting is taken out of that collection.
                tool.OnwerDevice.DetailSettings?.Remove(tool.OnwerDevice.UiPage);

                // Unlike the solder tool, the preheater binds the run switch at 0x0020.
                item.Switch.Request = ToolSwitchReq;
                item.SetTemp.Request = SetTempReq;
                item.Model.Request = ToolModelReq;
                item.CompensateTemp.Request = UserCompensateTempReq;
                item.IsLockTemp.Request = ParamLockReq;
                // Quick slot 1 contributes only its temperature 0x0060 here; no work time is bound
                // for slot 1.
                item.QuickTemp1.Request = Quick1TempReq;
                item.QuickTemp2.Request = Quick2TempReq;
                // Slot 2 binds temperature 0x0061 and work time 0x0067. Slot 3's temperature
                // 0x0062 and work time 0x0068 go to the properties suffixed _1.
                item.QuickWorkTime2.Request = Quick2WorkTimeReq;
                item.QuickTemp3_1.Request = Quick3TempReq;
                item.QuickWorkTime3_1.Request = Quick3WorkTimeReq;
                // Measured temperature 0x0080, the same read-only descriptor the solder and
                // hot-air tools bind.
                item.Temp.Request = RealTempReq;
                item.Error.Request = ErrorInfoReq;
                // Work state 0x008C, shared with the solder tool.
                item.WorkState.Request = WorkStateReq;
                // External temperature 0x0081 has no write code and is bound only in this
                // preheater branch.
                item.ExternalTemp.Request = ExternalTempReq;
            }
        }

        /// <summary>
        /// 查询设备类型
        /// </summary>
        public bool Find(ISession session, byte address, out byte[] model)
        {
            //建立型号请求字符串
            var response = ModbusClient.ReadHoldRegs03(session, address, 0x0002, 0x0005);
            // A missing reply, or a reply without a read payload, is reported as not found with
            // model set to null. The out parameter is assigned on both paths, as C# requires.
            if (response == null || response.ReadResp == null)
            {
                model = null;
                return false;
            }

            // The model is handed back as the undecoded bytes of the read payload for registers
            // 0x0002 through 0x0006; any decoding is left to the caller.
            model = response.ReadResp.Data;

            return true;
        }

        public bool TryReadVesion (ISession session, byte address, out int version)
        {
            version = 0;

            return false;
        }

        /// <summary>
        /// 恢复出厂
        /// </summary>
        public ModbusResponse ReturnToFactory(IDevice device)
        {
            // Writes 0xFF00 to register 0x0001 with function 06 on the device's own session. The
            // slave address comes from device.Address.Value, converted to int and then cast to
            // byte. In an unchecked context a value above 255 keeps only its low eight bits, so
            // 257 would address slave 1. The ModbusResponse is returned for the caller to examine.
            return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value,
                                0x0001, 0xFF00);
        }

        /// <summary>
        /// 开关机
        /// </summary>
        public ModbusResponse Switch(IDevice device, bool open)
        {
            // Writes the device-wide switch register 0x0010: open sends 1, otherwise 0. It is a
            // single-register 06 write to the register SwitchReq describes, with the same
            // byte-narrowed slave address as ReturnToFactory.
            return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value,
                                0x0010, (ushort)(open ? 1 : 0));
        }

        /// <summary>
        /// 保存参数上位机->设备
        /// </summary>
        public ModbusResponse SaveParameter(IDevice device)
        {
            // Writes 1 to register 0x001F, the device-level save register. The tool-level save at
            // 0x0042 (ToolSaveParamReq) is a different register and is not written here.
            return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value,
                                 0x001F, 0x0001);
        }

        #endregion

        #region Implicit

        /// <summary>
        /// 查询设备类型
        /// </summary>
        public async Task<byte[]> FindAsync(ISession session, byte address)
        {
            // Same read as Find, five holding registers from 0x0002, but awaited.
            var response = await ModbusClient.ReadHoldRegs03Async(session, address, 0x0002, 0x0005);
            // The conditional checks response first, so ReadResp is only touched on a non-null
            // response; a missing reply or payload yields null instead of false.
            return response == null || response.ReadResp == null
                    ? null
                    : response.ReadResp.Data;
        }

        /// <summary>
        /// Reads the single protocol-version register and widens its value to int. A null result
        /// means no usable reply, which keeps it distinct from a version of 0.
        /// </summary>
        public async Task<int?> TryReadVesionAsync(ISession session, byte address)
        {
            // Function 03 from address 0x001E, one register, the same location ProtocolVersionReq
            // describes.
            var response = await ModbusClient.ReadHoldRegs03Async(session, address, 0x001E, 0x0001);
            // The (int?) cast gives both branches of the conditional a common type, so the read
            // value converts to a nullable int.
            return response == null || response.ReadResp == null
                    ? (int?)null
                    : response.ReadResp.U16Data;
        }


        /// <summary>
        /// 恢复出厂
        /// </summary>
        public async Task<ModbusResponse> ReturnToFactoryAsync(IDevice device)
        {
            // Awaited twin of ReturnToFactory with the same register, value and slave-address
            // narrowing; the response is returned once the write completes.
            return await ModbusClient.WriteSingleReg06Async(device.Session, (byte)(int)device.Address.Value,
                                0x0001, 0xFF00);
        }

        /// <summary>
        /// 开关机
        /// </summary>
        public async Task<ModbusResponse> SwitchAsync(IDevice device, bool open)
        {
            // Awaited twin of Switch: true writes 1 and false writes 0 to register 0x0010.
            return await ModbusClient.WriteSingleReg06Async(device.Session, (byte)(int)device.Address.Value,
                                0x0010, (ushort)(open ? 1 : 0));
        }

        /// <summary>
        /// 保存参数上位机->设备
        /// </summary>
        public async Task<ModbusResponse> SaveParameterAsync(IDevice device)
        {
            // Awaited twin of SaveParameter, writing 1 to register 0x001F on the device's session.
            return await ModbusClient.WriteSingleReg06Async(device.Session, (byte)(int)device.Address.Value,
                                 0x001F, 0x0001);
        }

        #endregion

        #region Private

        /// <summary>
        /// 获取ModbusRegister
        /// </summary>
        public ushort GetRegisterOffset(int channelNo, ToolType toolType = ToolType.Unknow)
        {
            // Per-channel base address: the tool type's RegisterOffset from ToolInfo.Infos, looked
            // up by the enum's byte value, plus (channelNo - 1) shifted left by 8, so each channel
            // after the first adds 0x100. With an offset of 0, channel 1 gives 0x0000, channel 2
            // gives 0x0100 and channel 3 gives 0x0200. The sum is cast to ushort, so in an
            // unchecked context channel 0 with offset 0 wraps to 0xFF00.
            return (ushort)(ToolInfo.Infos[(byte)toolType].RegisterOffset
                   + ((channelNo - 1) << 8));
        }

        /// <summary>
        /// 获取ModbusRegister
        /// </summary>
        public ushort GetRegister(int channelNo, ushort registerBase, ToolType toolType = ToolType.Unknow)
        {
            // Absolute register for a channel: GetRegisterOffset's base plus registerBase, again
            // narrowed to ushort. For channel 2 with offset 0 and registerBase 0x0022 (set
            // temperature), the result is 0x0122.
            return (ushort)(GetRegisterOffset(channelNo, toolType)
                   + registerBase);
        }

        #endregion

    }
}
