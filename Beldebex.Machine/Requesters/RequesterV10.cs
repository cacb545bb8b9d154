/*
 * Holds the Modbus register map for a station that reports protocol version "10" and binds those
 * registers to device and tool properties. The map exists twice. The ModbusRegisterEx descriptors
 * carry a read and a write function code and are what the two BindSettings overloads assign to
 * each property's Request. The ModbusRegister entries carry a register count and an access mode
 * instead. The other methods send fixed requests through ModbusClient to a slave address taken
 * from the device: probing the model, reading the protocol version, factory reset, the master
 * switch and saving parameters. GetRegister turns a base address into a per-channel address by
 * adding channelNo << 13.
 */
using Beldebex.Communication;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;
using System;
using System.Threading.Tasks;

namespace Beldebex.Machine.Requesters
{
    /// <summary>
    /// 焊台命令请求，通讯协议版本v1.0
    /// </summary>
    public class RequesterV10 : IRequester
    {
        /// <summary>
        /// Virtual, so a derived requester class can override the version string while inheriting
        /// every descriptor and method below.
        /// </summary>
        public virtual string Version { get { return "10"; } }

        /// <summary>
        /// Descriptor arguments are a display name, the start address, the read function code, the
        /// write function code (null where the entry has none) and the register count. This one has
        /// no read code and is write-only; ReturnToFactory writes 0xFF00 to the same address 0x0001
        /// directly.
        /// </summary>
        public ModbusRegisterEx ReturnToFactoryReq = new ModbusRegisterEx("恢复出厂", 0x0001, null, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// Five registers cover 0x0002 to 0x0006, the same range Find and FindAsync read when
        /// probing an address, so the next free address is 0x0007.
        /// </summary>
        public ModbusRegisterEx ModelReq = new ModbusRegisterEx("型号", 0x0002, ModbusCode.ReadHoldRegs03, null, 5);
        /// <summary>
        /// Three registers cover 0x0007 to 0x0009, ending right before LanguageReq at 0x000A.
        /// </summary>
        public ModbusRegisterEx SoftwareVersionReq = new ModbusRegisterEx("软件版本", 0x0007, ModbusCode.ReadHoldRegs03, null, 3);
        /// <summary>
        /// From 0x000A to 0x0010 each setting is one read-write register at consecutive addresses,
        /// so a single 03 read of seven registers starting at 0x000A would span all of them.
        /// </summary>
        public ModbusRegisterEx LanguageReq = new ModbusRegisterEx("语言", 0x000A, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx UnitReq = new ModbusRegisterEx("单位", 0x000B, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx PasswordReq = new ModbusRegisterEx("密码", 0x000C, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx AddressReq = new ModbusRegisterEx("地址", 0x000D, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx UiPageReq = new ModbusRegisterEx("UI界面", 0x000E, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SoundStateReq = new ModbusRegisterEx("讯响开关", 0x000F, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// Switch and SwitchAsync write 1 or 0 straight to this address 0x0010 instead of going
        /// through the descriptor.
        /// </summary>
        public ModbusRegisterEx SwitchReq = new ModbusRegisterEx("总开关", 0x0010, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// Three read-only registers at 0x0011 to 0x0013; the second table puts DateTimeRegister
        /// right after them at 0x0014.
        /// </summary>
        public ModbusRegisterEx ToolTypesReq = new ModbusRegisterEx("通道类型", 0x0011, ModbusCode.ReadHoldRegs03, null, 3);
        /// <summary>
        /// Single read-only register at 0x001E; TryReadVesionAsync reads this address directly and
        /// returns its 16-bit value.
        /// </summary>
        public ModbusRegisterEx ProtocolVersionReq = new ModbusRegisterEx("协议版本", 0x001E, ModbusCode.ReadHoldRegs03, null, 1);
        /// <summary>
        /// Write-only, with no read code. SaveParameter and SaveParameterAsync write 1 to this
        /// address 0x001F directly.
        /// </summary>
        public ModbusRegisterEx SaveParamReq = new ModbusRegisterEx("保存参数", 0x001F, null, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// The 0x0020 to 0x0025 block holds a tool's operating values (on/off, work state, set
        /// temperature, air level, percentage, work time). All are single read-write registers.
        /// </summary>
        public ModbusRegisterEx ToolSwitchReq = new ModbusRegisterEx("开关", 0x0020, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SetWorkStateReq = new ModbusRegisterEx("设定工作状态", 0x0021, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SetTempReq = new ModbusRegisterEx("设定温度", 0x0022, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SetAirLevelReq = new ModbusRegisterEx("设定风量", 0x0023, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SetPecentReq = new ModbusRegisterEx("设置百分比", 0x0024, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SetWorkTimeReq = new ModbusRegisterEx("工作时间", 0x0025, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// Five registers at 0x0034 to 0x0038. BindSettings(ITool) assigns this same instance to
        /// the Model of every tool type it handles.
        /// </summary>
        public ModbusRegisterEx ToolModelReq = new ModbusRegisterEx("工具型号", 0x0034, ModbusCode.ReadHoldRegs03, null, 5);

        /// <summary>
        /// Addresses here are written without padding, so 0x40 is the same value as 0x0040.
        /// Addresses 0x40 to 0x52 hold per-tool parameters and alarm settings.
        /// </summary>
        public ModbusRegisterEx UserCompensateTempReq = new ModbusRegisterEx("用户补偿", 0x40, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx ParamLockReq = new ModbusRegisterEx("参数锁定", 0x41, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// Shares its display name with SaveParamReq but sits at 0x0042 and, like it, is
        /// write-only.
        /// </summary>
        public ModbusRegisterEx ToolSaveParamReq = new ModbusRegisterEx("保存参数", 0x0042, null, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx StandbyTempReq = new ModbusRegisterEx("待机温度", 0x43, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SleepTempReq = new ModbusRegisterEx("休眠温度", 0x44, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx StandbyTimeReq = new ModbusRegisterEx("待机时间", 0x45, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx SleepTimeReq = new ModbusRegisterEx("休眠时间", 0x46, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx HighTempModeReq = new ModbusRegisterEx("高温模式", 0x47, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// The upper and lower temperature-deviation alarms are separate registers, 0x48 and 0x49.
        /// BindSettings binds only the upper one, to a solder tool's AlarmTemp.
        /// </summary>
        public ModbusRegisterEx AlarmTempOffseUpperReq = new ModbusRegisterEx("高温度偏离报警", 0x48, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx AlarmTempOffseLowerReq = new ModbusRegisterEx("低温度偏离报警", 0x49, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// The tin-feed mode registers 0x4A and 0x4B are also bound for a preheater, to its
        /// WorkMode and SensorMode properties.
        /// </summary>
        public ModbusRegisterEx TinFeedModeReq = new ModbusRegisterEx("送锡模式", 0x4A, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx TinFeedUseModeReq = new ModbusRegisterEx("使用模式", 0x4B, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx TinFeedSpeedReq = new ModbusRegisterEx("送锡速度", 0x4C, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx TinFeedLengthReq = new ModbusRegisterEx("送锡长度", 0x4D, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx TinFeedIntervalReq = new ModbusRegisterEx("送锡间隔", 0x4F, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx ReturnTinLengthReq = new ModbusRegisterEx("回锡长度", 0x50, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx IonBalanceAlarmOffsetReq = new ModbusRegisterEx("离子平衡度偏离报警值", 0x51, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx AutoCleanPeriodReq = new ModbusRegisterEx("自动清扫周期", 0x52, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// Three presets of temperature, air level and time occupy 0x60 to 0x68, grouped by kind
        /// and not by preset. Preset n's temperature is at 0x5F+n, its air level at 0x62+n and its
        /// time at 0x65+n. For example, preset 2 uses 0x61, 0x64 and 0x67.
        /// </summary>
        public ModbusRegisterEx Quick1TempReq = new ModbusRegisterEx("快捷1温度", 0x60, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick2TempReq = new ModbusRegisterEx("快捷2温度", 0x61, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick3TempReq = new ModbusRegisterEx("快捷3温度", 0x62, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick1AirLevelReq = new ModbusRegisterEx("快捷1风量", 0x63, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick2AirLevelReq = new ModbusRegisterEx("快捷2风量", 0x64, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick3AirLevelReq = new ModbusRegisterEx("快捷3风量", 0x65, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick1WorkTimeReq = new ModbusRegisterEx("快捷1时间", 0x66, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick2WorkTimeReq = new ModbusRegisterEx("快捷2时间", 0x67, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx Quick3WorkTimeReq = new ModbusRegisterEx("快捷3时间", 0x68, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);


        /// <summary>
        /// Live measurements from 0x80 upward have a null write code, so a property bound to one of
        /// them can only be read.
        /// </summary>
        public ModbusRegisterEx RealTempReq = new ModbusRegisterEx("实际温度", 0x80, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx ExternalTempReq = new ModbusRegisterEx("外部温度", 0x81, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx AirPressureValueReq = new ModbusRegisterEx("气压力值", 0x82, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx IonBalanceReq = new ModbusRegisterEx("离子平衡度", 0x83, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx EnviromentTempReq = new ModbusRegisterEx("环境温度", 0x84, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx EnviromentHumidityReq = new ModbusRegisterEx("环境湿度", 0x85, ModbusCode.ReadHoldRegs03, null, 1);
        /// <summary>
        /// ErrorInfoReq is bound to the Error property of every tool type handled by
        /// BindSettings(ITool).
        /// </summary>
        public ModbusRegisterEx ErrorInfoReq = new ModbusRegisterEx("报错信息", 0x8A, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx EsdStateReq = new ModbusRegisterEx("ESD状态", 0x8B, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx WorkStateReq = new ModbusRegisterEx("工作状态", 0x8C, ModbusCode.ReadHoldRegs03, null, 1);
        /// <summary>
        /// These counters take two registers each, so their start addresses step by 2. 0x8D covers
        /// 0x8D to 0x8E, 0x8F covers 0x8F to 0x90, and so on up to 0x93.
        /// </summary>
        public ModbusRegisterEx TotalWorkTimeReq = new ModbusRegisterEx("累计工作时间", 0x8D, ModbusCode.ReadHoldRegs03, null, 2);
        public ModbusRegisterEx TotalErrorCountReq = new ModbusRegisterEx("累计错误次数", 0x8F, ModbusCode.ReadHoldRegs03, null, 2);
        public ModbusRegisterEx TotalStandbyCountReq = new ModbusRegisterEx("累计待机次数", 0x91, ModbusCode.ReadHoldRegs03, null, 2);
        public ModbusRegisterEx TotalSleepCountReq = new ModbusRegisterEx("累计休眠次数", 0x93, ModbusCode.ReadHoldRegs03, null, 2);

        /// <summary>
        /// Gaps are left between 0xC0, 0xC2 and 0xC5, so these are not one contiguous block. 0xC5
        /// to 0xC7 (min power, max power, rise rate) are bound only for a preheater.
        /// </summary>
        public ModbusRegisterEx SuctionPenStateReq = new ModbusRegisterEx("吸笔状态", 0xC0, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx PowerPercentReq = new ModbusRegisterEx("功率", 0xC2, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx MinPowerReq = new ModbusRegisterEx("最小功率", 0xC5, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx MaxPowerReq = new ModbusRegisterEx("最大功率", 0xC6, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx RiseRateReq = new ModbusRegisterEx("升温速率", 0xC7, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);


        /// <summary>
        /// In the calibration block, the two AD value registers 0xD1 and 0xD2 have no write code.
        /// The password, temperatures, set temperatures and setting at 0xD0 and 0xD3 to 0xD7 can be
        /// both read and written.
        /// </summary>
        public ModbusRegisterEx CalibrationPasswordReq = new ModbusRegisterEx("校准密码", 0xD0, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx CalibrationThAdReq = new ModbusRegisterEx("校准高端AD值", 0xD1, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx CalibrationTlAdReq = new ModbusRegisterEx("校准低端AD值", 0xD2, ModbusCode.ReadHoldRegs03, null, 1);
        public ModbusRegisterEx CalibrationThTempReq = new ModbusRegisterEx("校准高端温度", 0xD3, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx CalibrationTlTempReq = new ModbusRegisterEx("校准低端温度", 0xD4, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx CalibrationThSetTempReq = new ModbusRegisterEx("校准高端设定温度", 0xD5, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx CalibrationTlSetTempReq = new ModbusRegisterEx("校准低端设定温度", 0xD6, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        public ModbusRegisterEx CalibrationSetReq = new ModbusRegisterEx("校准设置", 0xD7, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// Single read-write register at 0xF0.
        /// </summary>
        public ModbusRegisterEx PeripheralRunReq = new ModbusRegisterEx("外设运行", 0xF0, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);

        /// <summary>
        /// Three registers starting at 0xFA span 0xFA, 0xFB and 0xFC. One read of this entry
        /// therefore returns the same word as WorkProfileIdReq and the first word of
        /// ProfileParamReq. It is read-only.
        /// </summary>
        public ModbusRegisterEx ProfileRunDataReq = new ModbusRegisterEx("曲线运行数据", 0xFA, ModbusCode.ReadHoldRegs03, null, 3);
        /// <summary>
        /// Selects which profile the air tool runs. BindSettings binds it together with
        /// ProfileParamReq.
        /// </summary>
        public ModbusRegisterEx WorkProfileIdReq = new ModbusRegisterEx("工作曲线号", 0xFB, ModbusCode.ReadHoldRegs03, ModbusCode.WriteSingleReg06, 1);
        /// <summary>
        /// Count is 14 registers, as ProfileParameterRegister below lists for the same address,
        /// written with function 0x10 because a single-register write (0x06) cannot carry more
        /// than one register.
        /// </summary>
        public ModbusRegisterEx ProfileParamReq = new ModbusRegisterEx("曲线参数", 0xFC, ModbusCode.ReadHoldRegs03, ModbusCode.WriteMultipleRegs10, 14);

        /// <summary>
        /// This second table gives each register an address, a register count and a
        /// ModbusRegisterMode access mode. BindSettings assigns none of these to properties; it
        /// uses only the ModbusRegisterEx descriptors above.
        /// </summary>
        public readonly ModbusRegister ReturnToFactoryRegister = new ModbusRegister("恢复出厂", 0x0001, 1, ModbusRegisterMode.Write);
        public readonly ModbusRegister DeviceModelRegister = new ModbusRegister("设备型号", 0x0002, 5, ModbusRegisterMode.Read);
        public readonly ModbusRegister SoftwareVersionRegister = new ModbusRegister("设备版本", 0x0007, 3, ModbusRegisterMode.Read);
        public readonly ModbusRegister LanguageRegister = new ModbusRegister("设备语言", 0x000A, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister TemperatureUnitRegister = new ModbusRegister("温度单位", 0x000B, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister PasswordRegister = new ModbusRegister("登录密码", 0x000C, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister AddressRegister = new ModbusRegister("从机地址", 0x000D, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister UiPageRegister = new ModbusRegister("UI界面", 0x000E, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SoundRegister = new ModbusRegister("讯响开关", 0x000F, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SwitchRegister = new ModbusRegister("全部运行", 0x0010, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ToolTypeRegister = new ModbusRegister("通道类型", 0x0011, 3, ModbusRegisterMode.Read);
        /// <summary>
        /// Four registers at 0x0014 to 0x0017, filling the space between the tool-type registers
        /// ending at 0x0013 and the protocol version at 0x001E.
        /// </summary>
        public readonly ModbusRegister DateTimeRegister = new ModbusRegister("日期时间", 0x0014, 4, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ProtocolVersionRegister = new ModbusRegister("协议版本", 0x001E, 1, ModbusRegisterMode.Read);
        public readonly ModbusRegister SaveParameterRegister = new ModbusRegister("保存参数", 0x001F, 1, ModbusRegisterMode.Write);
        public readonly ModbusRegister ToolSwitchRegister = new ModbusRegister("运行开关", 0x0020, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SetTempRegister = new ModbusRegister("设定温度", 0x0022, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SetAirLevelRegister = new ModbusRegister("设定风量", 0x0023, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SetPercentRegister = new ModbusRegister("设定百分比", 0x0024, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister RunCountdownRegister = new ModbusRegister("运行倒计时", 0x0025, 1, ModbusRegisterMode.ReadWrite);
        /// <summary>
        /// 0x0026 to 0x002B (temperature limits, error, rated voltage and power, heater count)
        /// appear only in this table. No ModbusRegisterEx descriptor covers them.
        /// </summary>
        public readonly ModbusRegister MinTempRegister = new ModbusRegister("最小温度", 0x0026, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister MaxTempRegister = new ModbusRegister("最大温度", 0x0027, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister TempErrorRegister = new ModbusRegister("温度误差", 0x0028, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister RatedVoltageRegister = new ModbusRegister("额定电压", 0x0029, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister RatedPowerRegister = new ModbusRegister("额定功率", 0x002A, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister HeaterCountRegister = new ModbusRegister("发热芯个数", 0x002B, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ToolModelRegister = new ModbusRegister("工具型号", 0x0034, 5, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister UserCompensteRegister = new ModbusRegister("用户补偿", 0x0040, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ParameterLockRegister = new ModbusRegister("参数锁定", 0x0041, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ParameterSaveRegister = new ModbusRegister("参数保存", 0x0042, 1, ModbusRegisterMode.Write);
        public readonly ModbusRegister StandbyTempRegister = new ModbusRegister("待机温度", 0x0043, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SleepTempRegister = new ModbusRegister("休眠温度", 0x0044, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister StandbyOnDelayRegister = new ModbusRegister("待机延时", 0x0045, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister SleepOnDelayRegister = new ModbusRegister("休眠延时", 0x0046, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister HighTempModeRegister = new ModbusRegister("高温模式", 0x0047, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister AlaramTempOffsetRegister = new ModbusRegister("温度偏离报警", 0x0048, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickTemp1Register = new ModbusRegister("快捷1温度", 0x0060, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickTemp2Register = new ModbusRegister("快捷2温度", 0x0061, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickTemp3Register = new ModbusRegister("快捷3温度", 0x0062, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickAirLevel1Register = new ModbusRegister("快捷1风量", 0x0063, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickAirLevel2Register = new ModbusRegister("快捷2风量", 0x0064, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickAirLevel3Register = new ModbusRegister("快捷3风量", 0x0065, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickTime1Register = new ModbusRegister("快捷1时间", 0x0066, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickTime2Register = new ModbusRegister("快捷2时间", 0x0067, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickTime3Register = new ModbusRegister("快捷3时间", 0x0068, 1, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// Voltage, current, OVP and OCP presets fill 0x70 to 0x7B, three of each kind. Kind k (0 =
        /// voltage up to 3 = OCP) for preset n sits at 0x70 + 3k + (n-1). For example, OCP preset 2
        /// is 0x70 + 9 + 1 = 0x7A.
        /// </summary>
        public readonly ModbusRegister QuickVoltage1Register = new ModbusRegister("快捷电压1", 0x0070, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickVoltage2Register = new ModbusRegister("快捷电压2", 0x0071, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickVoltage3Register = new ModbusRegister("快捷电压3", 0x0072, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickCurrent1Register = new ModbusRegister("快捷电流1", 0x0073, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickCurrent2Register = new ModbusRegister("快捷电流2", 0x0074, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickCurrent3Register = new ModbusRegister("快捷电流3", 0x0075, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickOvp1Register = new ModbusRegister("快捷OVP1", 0x0076, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickOvp2Register = new ModbusRegister("快捷OVP2", 0x0077, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickOvp3Register = new ModbusRegister("快捷OVP3", 0x0078, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickOcp1Register = new ModbusRegister("快捷OCP1", 0x0079, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickOcp2Register = new ModbusRegister("快捷OCP2", 0x007A, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister QuickOcp3Register = new ModbusRegister("快捷OCP3", 0x007B, 1, ModbusRegisterMode.ReadWrite);

        public readonly ModbusRegister RealTempRegister = new ModbusRegister("实际温度", 0x0080, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister AirPressureRegister = new ModbusRegister("气压力值", 0x0082, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister IonEquilibriumRegister = new ModbusRegister("离子平衡度", 0x0083, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister EnviromentTempRegister = new ModbusRegister("环境温度", 0x0084, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister EnviromentHumidityRegister = new ModbusRegister("环境湿度", 0x0085, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ErrorInfomationRegister = new ModbusRegister("报错信息", 0x008A, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister EsdStateRegister = new ModbusRegister("ESD接地状态", 0x008B, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister WorkStateRegister = new ModbusRegister("工作状态", 0x008C, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister TotalWorkTimeRegister = new ModbusRegister("总工作时间", 0x008D, 2, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister TotalErrorCountRegister = new ModbusRegister("总错误次数", 0x008F, 2, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister TotalStandbyRegister = new ModbusRegister("总待机次数", 0x0091, 2, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister TotalSleepRegister = new ModbusRegister("总休眠次数", 0x0093, 2, ModbusRegisterMode.ReadWrite);
        /// <summary>
        /// Continues the two-register counter layout: 0x0095 covers 0x0095 and 0x0096, after
        /// TotalSleepRegister at 0x0093.
        /// </summary>
        public readonly ModbusRegister TotalSolderJointCountRegister = new ModbusRegister("总焊点个数", 0x0095, 2, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// 0xA0 and 0xA1 hold live voltage and current and appear only in this table.
        /// </summary>
        public readonly ModbusRegister RealVoltageRegister = new ModbusRegister("实际电压", 0x00A0, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister RealCurrentRegister = new ModbusRegister("实际电流", 0x00A1, 1, ModbusRegisterMode.ReadWrite);

        public readonly ModbusRegister SuctionPenRegister = new ModbusRegister("吸笔开关", 0x00C0, 1, ModbusRegisterMode.ReadWrite);

        public readonly ModbusRegister CalibrationPasswordRegister = new ModbusRegister("校准密码", 0x00D0, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister CalibrationThAdValueRegister = new ModbusRegister("TH AD值", 0x00D1, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister CalibrationTlAdValueRegister = new ModbusRegister("TL AD值", 0x00D2, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister CalibrationThTempRegister = new ModbusRegister("TH温度值", 0x00D3, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister CalibrationTlTempRegister = new ModbusRegister("TL温度值", 0x00D4, 1, ModbusRegisterMode.ReadWrite);

        public readonly ModbusRegister PeripheralRunRegister = new ModbusRegister("外设运行", 0x00F0, 1, ModbusRegisterMode.ReadWrite);

        public readonly ModbusRegister ProfileRunDataRegister = new ModbusRegister("曲线运行数据", 0x00FA, 3, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister WorkProfileIdRegister = new ModbusRegister("工作曲线号", 0x00FB, 1, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister ProfileParameterRegister = new ModbusRegister("曲线参数", 0x00FC, 14, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// Eight registers starting at 0x1FFE and at 0x1FFF. Both start just below 0x2000, which is
        /// the offset GetRegisterOffset returns for channel 1.
        /// </summary>
        public readonly ModbusRegister RomIdRegister = new ModbusRegister("ROM-ID", 0x1FFE, 8, ModbusRegisterMode.ReadWrite);
        public readonly ModbusRegister GuidRegister = new ModbusRegister("GUID", 0x1FFF, 8, ModbusRegisterMode.ReadWrite);

        /// <summary>
        /// All state lives in the field initializers, which run before this body. Each requester
        /// instance therefore owns its own descriptor objects, and assigning one to a property
        /// shares that instance.
        /// </summary>
        public RequesterV10()
        {
        }

        #region 实现 IRequester 接口

        /// <summary>
        /// 绑定设备的配置信息寄存器读取命令
        /// </summary>
        /// <param name="device"></param>
        public void BindSettings(IDevice device)
        {
            // Model and software version get descriptors with a null write code, so they are
            // read-only. The other settings bound below are single read-write registers, except
            // ToolTypes and ProtocolVersion, which are read-only.
            device.Model.Request = ModelReq;
            device.SoftwareVersion.Request = SoftwareVersionReq;

            device.Language.Request = LanguageReq;
            device.Unit.Request = UnitReq;
            device.Address.Request = AddressReq;
            device.UiPage.Request = UiPageReq;
            device.SoundState.Request = SoundStateReq;
            device.SwitchAll.Request = SwitchReq;
            // ReturnToFactoryReq, SaveParamReq and PasswordReq are not bound here. The first two
            // addresses are reached through ReturnToFactory and SaveParameter.
            device.ToolTypes.Request = ToolTypesReq;

            device.ProtocolVersion.Request = ProtocolVersionReq;
        }

        /// <summary>
        /// Picks the descriptor set by the tool's runtime type. A tool of any type not tested here
        /// returns with nothing bound and no error.
        /// </summary>
        public void BindSettings(ITool tool)
        {
            if (tool is SolderTool)
            {
                // The 'as' cast cannot yield null here because the preceding 'is' test has already
                // matched the type.
                var solder = tool as SolderTool;
                solder.SetTemp.Request = SetTempReq;
                solder.Model.Request = ToolModelReq;
                solder.CompensateTemp.Request = UserCompensateTempReq;
                solder.IsLockTemp.Request = ParamLockReq;
                solder.StandbyTemp.Request = StandbyTempReq;
                solder.StandbyOnDelay.Request = StandbyTimeReq;
                solder.SleepOnDelay.Request = SleepTimeReq;
                solder.AlarmTemp.Request = AlarmTempOffseUpperReq;
                solder.QuickTemp1.Request = Quick1TempReq;
                solder.QuickTemp2.Request = Quick2TempReq;
                solder.QuickTemp3.Request = Quick3TempReq;
                // Temp reads the live value at 0x80 and has no write code, while SetTemp at 0x22
                // can be written. Reading and setting the temperature therefore use different
                // registers.
                solder.Temp.Request = RealTempReq;
                solder.Error.Request = ErrorInfoReq;
                solder.WorkState.Request = WorkStateReq;
            }
            else if (tool is AirTool)
            {
                var air = tool as AirTool;
                // The air tool binds all three presets, each a temperature, air level and time
                // triple from the 0x60 to 0x68 block, plus the profile registers at 0xFB and 0xFC.
                air.Model.Request = ToolModelReq;
                air.Temp.Request = RealTempReq;
                air.SetTemp.Request = SetTempReq;
                air.SetAirLevel.Request = SetAirLevelReq;
                air.SetWorkTime.Request = SetWorkTimeReq;
                air.Switch.Request = ToolSwitchReq;
                air.SuctionPenSwitch.Request = SuctionPenStateReq;
                air.QuickTemp1.Request = Quick1TempReq;
                air.QuickAirLevel1.Request = Quick1AirLevelReq;
                air.QuickWorkTime1.Request = Quick1WorkTimeReq;
                air.QuickTemp2.Request = Quick2TempReq;
                air.QuickAirLevel2.Request = Quick2AirLevelReq;
                air.QuickWorkTime2.Request = Quick2WorkTimeReq;
                air.QuickTemp3.Request = Quick3TempReq;
                air.QuickAirLevel3.Request = Quick3AirLevelReq;
                air.QuickWorkTime3.Request = Quick3WorkTimeReq;
                air.CompensateTemp.Request = UserCompensateTempReq;
                air.ParameterLock.Request = ParamLockReq;
                air.WorkProfileId.Request = WorkProfileIdReq;
                // ProfileParam is the one binding here that uses function 0x10, so writing it
                // sends all 14 registers at once.
                air.ProfileParam.Request = ProfileParamReq;
                air.Error.Request = ErrorInfoReq;
            }
            else if (tool is IonizerTool)
            {
                var ionizer = tool as IonizerTool;
                ionizer.Model.Request = ToolModelReq;
                // The ionizer reuses the shared 0x23 air-level register. Its live balance (0x83)
                // is read-only, while its alarm offset (0x51) and cleaning period (0x52) can be
                // written.
                ionizer.SetAirLevel.Request = SetAirLevelReq;
                ionizer.IonBalance.Request = IonBalanceReq;
                ionizer.IonAlarmOffset.Request = IonBalanceAlarmOffsetReq;
                ionizer.CleanPeriod.Request = AutoCleanPeriodReq;
                ionizer.Switch.Request = ToolSwitchReq;
                ionizer.IsLockParam.Request = ParamLockReq;
                ionizer.Error.Request = ErrorInfoReq;
                // Both counters are two-register values at 0x8D and 0x8F.
                ionizer.TotalWorkTime.Request = TotalWorkTimeReq;
                ionizer.TotalErrorCount.Request = TotalErrorCountReq;
            }
            else if (tool is PreheaterTool)
            {
                var pre = tool as PreheaterTool;
                // For a preheater, the owning device's UI page request is cleared, and the setting
                // is removed from DetailSettings when that collection is not null.
                // BindSettings(IDevice) sets UiPage.Request, so it must run before this overload,
                // or it would restore the binding.
                tool.OnwerDevice.UiPage.Request = null;
                tool.OnwerDevice.DetailSettings?.Remove(tool.OnwerDevice.UiPage);
                pre.Switch.Request = ToolSwitchReq;
                pre.SetTemp.Request = SetTempReq;
                pre.Model.Request = ToolModelReq;
                pre.CompensateTemp.Request = UserCompensateTempReq;
                pre.IsLockTemp.Request = ParamLockReq;
                pre.QuickTemp1.Request = Quick1TempReq;
                pre.QuickTemp2.Request = Quick2TempReq;
                // The preheater binds preset 2's temperature and time, and maps its QuickTemp3_1
                // and QuickWorkTime3_1 to preset 3's registers 0x62 and 0x68.
                pre.QuickWorkTime2.Request = Quick2WorkTimeReq;
                pre.QuickTemp3_1.Request = Quick3TempReq;
                pre.QuickWorkTime3_1.Request = Quick3WorkTimeReq;
                pre.Temp.Request = RealTempReq;
                pre.Error.Request = ErrorInfoReq;
                pre.WorkState.Request = WorkStateReq;
                pre.ExternalTemp.Request = ExternalTempReq;
                // WorkMode and SensorMode are bound to the tin-feed mode registers 0x4A and 0x4B,
                // so they read and write those addresses.
                pre.WorkMode.Request = TinFeedModeReq;
                pre.SensorMode.Request = TinFeedUseModeReq;
                pre.MinPower.Request = MinPowerReq;
                pre.MaxPower.Request = MaxPowerReq;
                pre.RiseRate.Request = RiseRateReq;
                // The preheater's WorkTime shares the 0x25 register that the air tool binds as
                // SetWorkTime.
                pre.WorkTime.Request = SetWorkTimeReq;
            }
        }

        /// <summary>
        /// 尝试读取设备型号
        /// </summary>
        /// <param name="session"></param>
        /// <param name="address"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Find(ISession session, byte address, out byte[] model)
        {
            // Probes the same five registers as ModelReq, with timeout 300 and up to 2 resends. A
            // missing reply and a reply without read data both count as no device at this address.
            var response = ModbusClient.ReadHoldRegs03(session, address, 0x0002, 5, timeout: 300, resendCount: 2);
            if (response == null || response.ReadResp == null)
            {
                model = null;
                return false;
            }
            // The raw reply bytes are passed out unchanged; decoding the model from them is left
            // to the caller.
            model = response.ReadResp.Data;
            return true;
        }

        /// <summary>
        /// 尝试读取通讯软件版本
        /// </summary>
        /// <param name="session"></param>
        /// <param name="address"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool TryReadVesion(ISession session, byte address, out int version)
        {
            version = 0;
            return false;
        }

        /// <summary>
        /// 恢复出厂
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public ModbusResponse ReturnToFactory(IDevice device)
        {
            // The slave address comes from device.Address.Value converted to int and then narrowed
            // to byte. In the default unchecked context only the low 8 bits remain, so 257 would
            // become 1.
            return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value, 0x0001, 0xff00, timeout: 300, resendCount: 2);
        }

        /// <summary>
        /// 设置总开关
        /// </summary>
        /// <param name="device"></param>
        /// <param name="open"></param>
        /// <returns></returns>
        public ModbusResponse Switch(IDevice device, bool open)
        {
            // Writes 1 to open and 0 to close at 0x0010, the same register bound to
            // device.SwitchAll.
            return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value, 0x0010, open ? (ushort)0x0001 : (ushort)0x0000, timeout: 300, resendCount: 2);
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public ModbusResponse SaveParameter(IDevice device)
        {
            // Writes 1 to 0x001F, the device-level save register. ToolSaveParamReq at 0x0042 is a
            // different address.
            return ModbusClient.WriteSingleReg06(device.Session, (byte)(int)device.Address.Value, 0x001f, 0x0001, timeout: 300, resendCount: 2);
        }

        #endregion 实现 IRequester 接口

        #region 异步

        /// <summary>
        /// 异步-尝试读取设备型号
        /// </summary>
        /// <param name="session"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public async Task<byte[]> FindAsync(ISession session, byte address)
        {
            // Same read as Find, but absence is reported by returning null instead of a bool and
            // an out parameter.
            var response = await ModbusClient.ReadHoldRegs03Async(session, address, 0x0002, 5, null, 300, 2);
            if (response == null || response.ReadResp == null)
            {
                return null;
            }
            return response.ReadResp.Data;
        }

        public async Task<int?> TryReadVesionAsync(ISession session, byte address)
        {
            // Reads the single protocol-version register at 0x001E. A null result means no reply
            // or no read data; otherwise the register's 16-bit value is widened to int.
            var response = await ModbusClient.ReadHoldRegs03Async(session, address, 0x001E, 1, null, 300, 2);
            if (response == null || response.ReadResp == null)
            {
                return null;
            }
            return response.ReadResp.U16Data;
        }

        /// <summary>
        /// 异步-恢复出厂
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public async Task<ModbusResponse> ReturnToFactoryAsync(IDevice device)
        {
            // Same request as ReturnToFactory, awaited instead of blocking. The slave address is
            // narrowed the same way.
            return await ModbusClient.WriteSingleReg06Async(device.Session, (byte)(int)device.Address.Value, 0x0001, 0xff00, timeout: 300, resendCount: 2);
        }

        /// <summary>
        /// 异步-设置总开关
        /// </summary>
        /// <param name="device"></param>
        /// <param name="open"></param>
        /// <returns></returns>
        public async Task<ModbusResponse> SwitchAsync(IDevice device, bool open)
        {
            // Same write as Switch: 1 or 0 to 0x0010.
            return await ModbusClient.WriteSingleReg06Async(device.Session, (byte)(int)device.Address.Value, 0x0010, open ? (ushort)0x0001 : (ushort)0x0000, timeout: 300, resendCount: 2);
        }

        /// <summary>
        /// 异步-保存参数
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public async Task<ModbusResponse> SaveParameterAsync(IDevice device)
        {
            // Same write as SaveParameter: 1 to 0x001F.
            return await ModbusClient.WriteSingleReg06Async(device.Session, (byte)(int)device.Address.Value, 0x001f, 0x0001, timeout: 300, resendCount: 2);
        }

        #endregion 异步

        /// <summary>
        /// Each channel gets a 0x2000-wide address window: channel 0 gives 0, channel 1 gives
        /// 0x2000 and channel 2 gives 0x4000. toolType does not affect the result. The ushort cast
        /// keeps only 16 bits, so channel 8 (0x10000) wraps to 0, and -1 becomes 0xE000.
        /// </summary>
        public ushort GetRegisterOffset(int channelNo, ToolType toolType = ToolType.Unknow)
        {
            return (ushort)(channelNo << 13);
        }

        public ushort GetRegister(int channelNo, ushort registerBase, ToolType toolType = ToolType.Unknow)
        {
            // Adds the channel offset to the base address. For example, channel 1 with SetTemp's
            // 0x0022 gives 0x2022. The sum is cut to 16 bits, so channel 7 plus base 0x2000 wraps
            // to 0. toolType is not passed on, so only channelNo decides the offset.
            return (ushort)(GetRegisterOffset(channelNo) + registerBase);
        }
    }
}
