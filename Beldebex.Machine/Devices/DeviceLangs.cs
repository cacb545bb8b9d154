/*
 * Holds fixed bilingual text for device settings. Each name array is indexed by display language,
 * with 0 Chinese and 1 English as in DeivceLanguage. Each value table maps a raw device value to
 * its texts. The tables are keyed by the one-element arrays in Ints. Because int[] compares by
 * reference, a key lookup finds an entry only with the same instance from Ints, not with a fresh
 * array holding the same number. Static field initializers run in textual order before the static
 * constructor, which then fills the tool-type table.
 */
using System.Collections.Generic;

namespace Beldebex.Machine.Devices
{
    public class DeviceLangs
    {
        /// <summary>
        /// Slot i holds the one-element array {i}, and new int[1] is {0}, so Ints[5] is the key for
        /// raw value 5 in every table below. It must stay declared above the tables: initializers
        /// run top to bottom, and if it came later each Ints[...] in them would index null and type
        /// initialization would fail. Only values 0 to 20 have a slot.
        /// </summary>
        public static int[][] Ints =
        {
            new int[1],
            new int[] {1},
            new int[] {2},
            new int[] {3},
            new int[] {4},
            new int[] {5},
            new int[] {6},
            new int[] {7},
            new int[] {8},
            new int[] {9},
            new int[] {10},
            new int[] {11},
            new int[] {12},
            new int[] {13},
            new int[] {14},
            new int[] {15},
            new int[] {16},
            new int[] {17},
            new int[] {18},
            new int[] {19},
            new int[] {20},
        };

        /// <summary>
        /// Index 0 is the Chinese label and index 1 the English one, so
        /// Model[(int)DeivceLanguage.English] gives "Model". Most of these arrays also carry a
        /// third, space-free identifier at index 2.
        /// </summary>
        public static readonly string[] Model = { "型号", "Model" ,"Model"};
        public static readonly string[] SoftwareVersion = { "软件版本", "Software version" ,"SoftwareVersion"};
        public static readonly string[] Language = { "语言", "Language","Language" };
        public static readonly string[] TempUnit = { "温度单位", "Temperature unit" ,"TempUnit"};
        public static readonly string[] IonBalanceUnit = { "离子平衡度单位", "Ion balance unit","IonBalanceUnit" };
        public static readonly string[] Address = { "地址", "Address" ,"Address"};
        public static readonly string[] UiPage = { "UI界面", "UI Interface" ,"UiInterface"};
        public static readonly string[] Sound = { "讯响", "Alarm" ,"Alarm"};
        public static readonly string[] SwitchAll = { "总开关", "Master switch" ,"MasterSwitch"};
        public static readonly string[] ToolType = { "工具类型", "Tool type" ,"ToolType"};
        public static readonly string[] ProtocolVersion = { "协议版本", "Protocol version","ProtocolVersion" };
        public static readonly string[] Error = { "错误", "Error","Error" };
        public static readonly string[] SetTemp = { "设定温度", "Set temp","SetTemp" };
        public static readonly string[] SetAirLevel = { "设定风量", "Set air vol","SetAirVolum" };
        public static readonly string[] SetWorkTime = { "定时工作时间", "Set work time" ,"TimerSetting"};
        public static readonly string[] CompensateTemp = { "补偿温度", "Compensation Temperature" ,"CompensationTemperature"};
        public static readonly string[] ParameterLock = { "参数锁定", "Parameter lock","ParamLock" };
        public static readonly string[] StandbyTemp = { "待机温度", "Standby Tempertura" ,"StandbyTemperature"};
        public static readonly string[] StandbyOnDelay = { "待机延时", "Standby delay" ,"StandbyDelay"};
        public static readonly string[] SleepOnDelay = { "休眠延时", "Sleep delay" ,"SleepDelay"};
        public static readonly string[] AlarmTemp = { "报警温度", "Alarm Temperature","AlarmTemp" };
        public static readonly string[] QuickTemp1 = { "快捷温度1", "Quick Temperature 1" ,"PresetTemp1"};
        public static readonly string[] QuickAirLevel1 = { "快捷风量1", "Quick air level 1" ,"PresetAir1"};
        public static readonly string[] QuickWorkTime1 = { "快捷工作时间1", "Quick work time 1" ,"PresetWorkingTime1"};
        public static readonly string[] QuickTemp2 = { "快捷温度2", "Quick Temperature 2" ,"PresetTemp2"};
        public static readonly string[] QuickAirLevel2 = { "快捷风量2", "Quick air level 2" ,"PresetAir2"};
        public static readonly string[] QuickWorkTime2 = { "快捷工作时间2", "Quick work time 2" ,"PresetWorkingTime2"};
        public static readonly string[] QuickTemp3 = { "快捷温度3", "Quick Temperature 3" ,"PresetTemp3"};
        public static readonly string[] QuickAirLevel3 = { "快捷风量3", "Quick air level 3","PresetAir3" };
        public static readonly string[] QuickWorkTime3 = { "快捷工作时间3", "Quick work time 3" ,"PresetWorkingTime3"};
        public static readonly string[] Temp = { "温度", "Temperature" ,"Temperature"};
        public static readonly string[] IonBalance = { "离子平衡度", "Ion Blance","IonBalance" };
        public static readonly string[] AirLevel = { "风量", "Set air level" ,"Air"};
        public static readonly string[] WorkTime = { "工作时间", "Work time" ,"WorkingTime"};
        public static readonly string[] WorkState = { "工作状态", "Working status","WorkingStatus" };
        public static readonly string[] HighHeatMode = { "高热模式", "High heat mode","HighHeatMode" };
        public static readonly string[] ExternalTemp = { "外部温度", "External temperature","ExternalTemperature" };
        public static readonly string[] Air = { "风枪", "Hot air gun","HotAirGun" };
        public static readonly string[] Fan = { "风机", "Fan",  "Fan" };
        public static readonly string[] Preheater = { "预热台", "Preheater","Preheater" };
        public static readonly string[] SuctionPen = { "吸笔", "Pickup","Pickup" };
        public static readonly string[] WorkProfileId = { "工作曲线号", "Working profile no.","WorkingCurveNo" };
        public static readonly string[] ProfileParamter = { "曲线参数", "Profile parameter" ,"CurveParameter"};
        public static readonly string[] IonAlarmOffset = { "离子偏离报警值", "Ion deviation alarm value","IonDeviationAlarmValue" };
        public static readonly string[] CleanPeriod = { "自动清洁周期", "Auto cleaning cycle" ,"AutoCleaningCycle"};
        public static readonly string[] TotalWorkTime = { "总工作时间", "Total working time" ,"TotalWorkingTime"};
        public static readonly string[] TotalError = { "总错误次数", "total number of errors","TotalNumberOfErrors" };
        public static readonly string[] WorkMode = { "工作模式", "Working mode","WorkingMode" };
        public static readonly string[] SensorMode = { "传感器模式", "Sensor mode" ,"SensorMode"};
        public static readonly string[] MaxPower = { "最大功率", "Max power" , "MaxPower" };
        public static readonly string[] MinPower = { "最小功率", "Min power", "MinPower" };
        public static readonly string[] RiseRate = { "升温速度", "Rise rate", "HeatingRate" };
        public static readonly string[] Second = { "秒", "Sec" ,"Second"};
        public static readonly string[] Minute = { "分钟", "Min" ,"Minute"};
        public static readonly string[] Hour = { "小时", "Hour" ,"Hourt"};
        /// <summary>
        /// Voltage has only two elements and Pecent only one, so index 2 on Voltage or index 1 on
        /// Pecent throws IndexOutOfRangeException.
        /// </summary>
        public static readonly string[] Voltage = { "V", "V" };
        public static readonly string[] Pecent = { "%" };

        /// <summary>
        /// Rows are keyed by the device's language value, and each row is again indexed by display
        /// language. So value 0 reads as the Chinese word for Chinese in a Chinese display and
        /// "Chinese" in English, while value 1 reads "English" either way.
        /// </summary>
        public static readonly Dictionary<int[], string[]> LanguageValue = new Dictionary<int[], string[]>()
        {
            {Ints[(int)DeivceLanguage.Chinese], new string[] {"中文", "Chinese"}},
            {Ints[(int)DeivceLanguage.English], new string[] {"English", "English"}},
        };
        /// <summary>
        /// The DeivceLanguage casts only supply keys 0 and 1; here 0 maps to ℃ and 1 to ℉. Each row
        /// has a single element that serves both languages.
        /// </summary>
        public static readonly Dictionary<int[], string[]> TemeratureUnit = new Dictionary<int[], string[]>()
        {
            {Ints[(int)DeivceLanguage.Chinese], new string[] {"℃"}},
            {Ints[(int)DeivceLanguage.English], new string[] {"℉"}}
        };
        /// <summary>
        /// Has a row only for key 0, so looking up key 1 finds nothing and the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int[], string[]> VoltageUnits = new Dictionary<int[], string[]>()
        {
            {Ints[(int)DeivceLanguage.Chinese],new string[]{ "V"}}
        };
        /// <summary>
        /// Key 0 is the text page and key 1 the profile page; the language casts again just supply
        /// 0 and 1.
        /// </summary>
        public static readonly Dictionary<int[], string[]> UiPageValue = new Dictionary<int[], string[]>()
        {
            {Ints[(int)DeivceLanguage.Chinese], new string[] {"文本", "Text","TextInterface"}},
            {Ints[(int)DeivceLanguage.English], new string[] {"曲线", "Profile","CurveInterface"}}
        };
        /// <summary>
        /// Key 0 reads as off and key 1 as on, each row giving Chinese, English and a third
        /// identifier.
        /// </summary>
        public static readonly Dictionary<int[], string[]> SwitchValue = new Dictionary<int[], string[]>()
        {
            {Ints[(int)DeivceLanguage.Chinese], new string[] {"关", "Closed","Off"}},
            {Ints[(int)DeivceLanguage.English], new string[] {"开", "Opened","On"}},
        };

        /// <summary>
        /// Key 0 is unlocked and key 1 locked; these rows have no third element.
        /// </summary>
        public static readonly Dictionary<int[], string[]> ParameterLockValue = new Dictionary<int[], string[]>()
        {
            {Ints[(int)DeivceLanguage.Chinese], new string[] {"未锁定", "Unlocked"}},
            {Ints[(int)DeivceLanguage.English], new string[] {"锁定", "Locked"}},
        };

        /// <summary>
        /// Starts empty and is filled only by the static constructor below.
        /// </summary>
        public static readonly Dictionary<int[], string[]> ToolTypeValue = new Dictionary<int[], string[]>();

        /// <summary>
        /// Two elements, Chinese at 0 and English at 1, with no third identifier.
        /// </summary>
        public static readonly string[] None = { "无", "None" };

        /// <summary>
        /// Maps error numbers 0 to 13 to labels ending in their code, so key Ints[7] reads "Sensor
        /// short circuit(E-7)" in English. Both 11 and 13 read as unknown, and numbers above 13
        /// have no row.
        /// </summary>
        public static readonly Dictionary<int[], string[]> ErrorValue = new Dictionary<int[], string[]>()
        {
            {Ints[0], new string[] {"无工具(E-0)", "No tool(E-0)","NoTools" }},
            {Ints[1], new string[] {"发热芯开路(E-1)", "Heater open(E-1)","HeaterOpenCircuit" }},
            {Ints[2], new string[] {"传感器开路(E-2)", "Sensor open(E-2)","SensorOpenCircuited" }},
            {Ints[3], new string[] {"无过零信号(E-3)", "No cross zero signal(E-3)","AbnormalPowerFrequency" }},
            {Ints[4], new string[] {"风机故障(E-4)", "Motor fault(E-4)","FanFault" }},
            {Ints[5], new string[] {"过流保护(E-5)", "OCP(E-5)" ,"OvercurrentProtect"}},
            {Ints[6], new string[] {"电压异常(E-6)", "Voltage exception(E-6)","AbnormalVoltage" }},
            {Ints[7], new string[] {"传感器短路(E-7)", "Sensor short circuit(E-7)","SensorShortCircuited" }},
            {Ints[8], new string[] {"过温保护(E-8)", "OTP(E-8)","OvertemperatureProtect" }},
            {Ints[9], new string[] {"配件识别异常(E-9)", "Part indentify exception(E-9)","PartsIdentificationError" }},
            {Ints[10], new string[] {"加热输出开关失效(E-10)", "Heating switch invlid(E-10)","HeatingOutputSwitchFailure" }},
            {Ints[11], new string[] {"未知(E-11)", "Unknow(E-11)" ,"Unknown"}},
            {Ints[12], new string[] {"面罩没有安装(E-12)", "Mask uninstall(E-12)","ShieldNotInstalled" }},
            {Ints[13], new string[] {"未知(E-13)", "Unkonw(E-13)","Unknown" }},
        };

        /// <summary>
        /// Uses keys 1 to 7 only, with labels that lack the E-number suffix. Some numbers mean
        /// something else than in ErrorValue: 4 is a blocked air outlet here but a fan fault there.
        /// </summary>
        public static readonly Dictionary<int[], string[]> Old8102ErrorValue = new Dictionary<int[], string[]>()
        {
            {Ints[1], new string[] {"发热芯开路", "Heater broken","HeaterOpenCircuit" }},
            {Ints[2], new string[] {"传感器开路", "Sensor broken","SensorOpenCircuited" }},
            {Ints[3], new string[] {"无过零信号", "No cross zero signal","NoZeroCrossingSignal" }},
            {Ints[4], new string[] {"出风口堵塞", "Block","AirOutletBlocked" }},
            {Ints[5], new string[] {"BLDC异常", "BLDCLost","BLDCException" }},
            {Ints[6], new string[] {"加热器超温异常", "OverTemp","HeaterOverTemperatureAbnormality" }},
            {Ints[7], new string[] {"传感器短路", "Sensor short circuit","SensorShortCircuited" }},
        };
        /// <summary>
        /// Repeats the ErrorValue rows for 0 to 13 and adds two-element status rows from 0x1000 up;
        /// 0x1003 has no row. Those status keys are fresh arrays, not Ints entries, which only
        /// reach 20. A key lookup finds them only through these same instances, so matching by
        /// number means scanning the entries.
        /// </summary>
        public static readonly Dictionary<int[], string[]> WorkStateValue = new Dictionary<int[], string[]>()
        {
            {Ints[0], new string[] {"无工具(E-0)", "No tool(E-0)","NoTools" }},
            {Ints[1], new string[] {"发热芯开路(E-1)", "Heater open(E-1)","HeaterOpenCircuit" }},
            {Ints[2], new string[] {"传感器开路(E-2)", "Sensor open(E-2)","SensorOpenCircuited" }},
            {Ints[3], new string[] {"无过零信号(E-3)", "No cross zero signal(E-3)","AbnormalPowerFrequency" }},
            {Ints[4], new string[] {"风机故障(E-4)", "Motor fault(E-4)","FanFault" }},
            {Ints[5], new string[] {"过流保护(E-5)", "OCP(E-5)" ,"OvercurrentProtect"}},
            {Ints[6], new string[] {"电压异常(E-6)", "Voltage exception(E-6)","AbnormalVoltage" }},
            {Ints[7], new string[] {"传感器短路(E-7)", "Sensor short circuit(E-7)","SensorShortCircuited" }},
            {Ints[8], new string[] {"过温保护(E-8)", "OTP(E-8)","OvertemperatureProtect" }},
            {Ints[9], new string[] {"配件识别异常(E-9)", "Part indentify exception(E-9)","PartsIdentificationError" }},
            {Ints[10], new string[] {"加热输出开关失效(E-10)", "Heating switch invlid(E-10)","HeatingOutputSwitchFailure" }},
            {Ints[11], new string[] {"未知(E-11)", "Unknow(E-11)" ,"Unknown"}},
            {Ints[12], new string[] {"面罩没有安装(E-12)", "Mask uninstall(E-12)","ShieldNotInstalled" }},
            {Ints[13], new string[] {"未知(E-13)", "Unkonw(E-13)","Unknown" }},
            {new int[] {0x1000}, new string[] {"正常", "Normal"}},
            {new int[] {0x1001}, new string[] {"待机", "Stanby"}},
            {new int[] {0x1002}, new string[] {"休眠", "Sleep"}},
            {new int[] {0x1004}, new string[] {"校温", "Calibration"}},
            {new int[] {0x1005}, new string[] {"关闭", "Off"}},
        };

        /// <summary>
        /// Key 0 is normal mode and key 1 high heat mode.
        /// </summary>
        public static readonly Dictionary<int[], string[]> HighHeatModeValues = new Dictionary<int[], string[]>()
        {
            {Ints[0], new string[] {"普通模式", "NormalMode"}},
            {Ints[1], new string[] {"高热模式", "HighHeatMode"}},
        };
        /// <summary>
        /// Keys come from the WorkModes casts, so Temp, Power and Profile take keys 0, 1 and 2.
        /// </summary>
        public static readonly Dictionary<int[], string[]> WorkModeValues = new Dictionary<int[], string[]>()
        {
            {Ints[(int)WorkModes.Temp], new string[] {"温度", "Temperature"}},
            {Ints[(int)WorkModes.Power], new string[] {"功率", "Power"}},
            {Ints[(int)WorkModes.Profile], new string[] {"曲线", "Curve"}},
        };
        /// <summary>
        /// Key 0 is control, 1 protect and 2 disabled.
        /// </summary>
        public static readonly Dictionary<int[], string[]> SensorModeValues = new Dictionary<int[], string[]>()
        {
            {Ints[0], new string[] {"控制", "Control"}},
            {Ints[1], new string[] {"保护", "Protect"}},
            {Ints[2], new string[] {"关闭", "Disable"}},
        };
        /// <summary>
        /// Holds the same texts as SensorModeValues in separate string arrays, under the same Ints
        /// key instances.
        /// </summary>
        public static readonly Dictionary<int[], string[]> Values = new Dictionary<int[], string[]>()
        {
            {Ints[0], new string[] {"控制", "Control"}},
            {Ints[1], new string[] {"保护", "Protect"}},
            {Ints[2], new string[] {"关闭", "Disable"}},
        };

        /// <summary>
        /// Runs after all static field initializers, so Ints and ToolTypeValue already exist when
        /// it starts. It runs once, before the first use of any DeviceLangs static member.
        /// </summary>
        static DeviceLangs()
        {
            // Entry i gets key Ints[i], so ToolInfo.Infos can have at most 21 entries. A 22nd
            // would index past Ints, and the exception would surface as a
            // TypeInitializationException for DeviceLangs.
            for (int i = 0; i < ToolInfo.Infos.Length; i++)
            {
                // Each Ints[i] is a distinct instance, so Add never meets a duplicate key and
                // never throws ArgumentException here.
                ToolTypeValue.Add(Ints[i], ToolInfo.Infos[i].NameLangs);
            }
        }
    }

    /// <summary>
    /// Preheater work modes, in the order of ConstValues.WorkModes.
    /// </summary>
    public enum WorkModes
    {
        /// <summary>
        /// These values are cast to index Ints for WorkModeValues, so a new mode needs a value
        /// within 0 to 20 and its own row in that table.
        /// </summary>
        Temp = 0,
        Power = 1,
        Profile = 2,
    }
}
