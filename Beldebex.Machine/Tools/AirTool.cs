/*
 * Models a hot-air gun as a set of ISetting objects built in CreateSettings and given defaults in
 * InitializeSettings. The constructor groups the live temperature, air level and work time into
 * RealtimeData, and each preset's three values into a row of Quicks. OnRequseterChanged then wires
 * hooks by protocol version. On "0.4", reading or writing the first setting of a group fills all
 * three. On other versions, the default request handling is restored.
 * ReadRealtimeProfileNodesAsync reports temperature and air level keyed from Index, while
 * ReadMainSettingAsync reads only the temperature.
 */
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Extention;
using Beldebex.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Microsoft.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// Hot-air gun tool. With protocol version "0.4", one register block carries temperature, air
    /// level and time together. Other versions read and write each setting on its own.
    /// </summary>
    public class AirTool : ToolBase
    {
        public override ToolType Type => ToolType.Air;

        /// <summary>
        /// This tool reports 0 here even though the ToolInfo table lists its own offset per type.
        /// </summary>
        public override ushort RegisterOffset => 0;

        /// <summary>
        /// 当前温度[100~500]
        /// 单位:摄氏度
        /// </summary>
        public ISetting Temp { get; private set; }

        /// <summary>
        /// 当前风速[50~100]
        /// 单位:%
        /// </summary>
        public ISetting AirLevel { get; private set; }

        /// <summary>
        /// 已加工工作时间
        /// 单位:秒
        /// </summary>
        public ISetting WorkTime { get; private set; }

        /// <summary>
        /// 设定温度
        /// 单位:摄氏度
        /// </summary>
        public ISetting SetTemp { get; private set; }

        /// <summary>
        /// 设定风速
        /// </summary>
        public ISetting SetAirLevel { get; private set; }

        /// <summary>
        /// 设定工作时间
        /// 单位:秒
        /// 0:不设置(持续工作)
        /// >0:设置的工作时间
        /// </summary>
        public ISetting SetWorkTime { get; private set; }
        /// <summary>
        /// 吸笔开关状态
        /// </summary>
        public ISetting SuctionPenSwitch { get; private set; }

        /// <summary>
        /// 060号——099号：1号配方
        /// 快捷温度
        /// 单位:摄氏度
        /// </summary>
        public ISetting QuickTemp1 { get; private set; }
        /// <summary>
        /// 060号——099号：1号配方
        /// 快捷风速
        /// 单位:%
        /// </summary>
        public ISetting QuickAirLevel1 { get; private set; }
        /// <summary>
        /// 060号——099号：1号配方
        /// 快捷时间
        /// </summary>
        public ISetting QuickWorkTime1 { get; private set; }


        /// <summary>
        /// 0100号——0139号：2号配方
        /// 快捷温度
        /// 单位:摄氏度
        /// </summary>
        public ISetting QuickTemp2 { get; private set; }
        /// <summary>
        /// 0100号——0139号：2号配方
        /// 快捷风速
        /// 单位:%
        /// </summary>
        public ISetting QuickAirLevel2 { get; private set; }
        /// <summary>
        /// 0100号——0139号：2号配方
        /// 快捷时间
        /// </summary>
        public ISetting QuickWorkTime2 { get; private set; }


        /// <summary>
        /// 0140号——0179号：3号配方
        /// 快捷温度
        /// 单位:摄氏度
        /// </summary>
        public ISetting QuickTemp3 { get; private set; }
        /// <summary>
        /// 0140号——0179号：3号配方
        /// 快捷风速
        /// 单位:%
        /// </summary>
        public ISetting QuickAirLevel3 { get; private set; }
        /// <summary>
        /// 0140号——0179号：3号配方
        /// 快捷时间
        /// </summary>
        public ISetting QuickWorkTime3 { get; private set; }

        /// <summary>
        /// 温度补偿值
        /// </summary>
        public ISetting CompensateTemp { get; private set; }

        /// <summary>
        /// 参数锁定
        /// </summary>
        public ISetting ParameterLock { get; private set; }

        ///<summary>
        /// 工作头休眠温度
        /// </summary>
        public ISetting StandbyTemp { get; private set; }

        /// <summary>
        /// 休眠后提前切换到休眠温度(指单位时间)
        /// </summary>
        public ISetting StandbyOnDelay { get; private set; }

        ///<summary>
        /// 待机退出休眠延时
        /// </summary>
        public ISetting SleepOnDelay { get; private set; }

        ///<summary>
        /// 风枪电离报警温度
        /// </summary>
        public ISetting AlarmTemp { get; private set; }

        /// <summary>
        /// 工人配方编号
        /// </summary>
        public ISetting WorkProfileId { get; private set; }

        /// <summary>
        /// 工人配方参数
        /// </summary>
        public ISetting ProfileParam { get; private set; }

        /// <summary>
        /// 工作状态
        /// </summary>
        public ISetting WorkState { get; private set; }

        /// <summary>
        /// 无需多次重复读取的数据
        /// </summary>
        public ISetting[] RealtimeData = new ISetting[3];

        /// <summary>
        /// 快捷[3组][3个子集]
        /// </summary>
        public ISetting[][] Quicks = new ISetting[3][];

        /// <summary>
        /// If the base constructor triggers RequseterChanged before this body fills Quicks, the
        /// guard in OnRequseterChanged skips it; the call at the end wires the hooks once the
        /// arrays exist.
        /// </summary>
        public AirTool(IDevice device) : base(device)
        {
            // Taking the two profile settings out of GetSettings means the zero-fill in
            // InitializeSettings leaves them untouched; with a null list, the ?. skips the
            // removal.
            GetSettings?.Remove(WorkProfileId);
            GetSettings?.Remove(ProfileParam);

            // The order temperature, air level, work time must match the word order of the block
            // that _UpdateTimeLevelTimeValue decodes: word 0, word 1, word 2.
            RealtimeData = new ISetting[] { Temp, AirLevel, WorkTime };
            // The first element of each row is the setting whose ReadDone and WriteDone hooks fill
            // the whole row on version "0.4".
            Quicks[0] = new ISetting[] { QuickTemp1, QuickAirLevel1, QuickWorkTime1 };
            Quicks[1] = new ISetting[] { QuickTemp2, QuickAirLevel2, QuickWorkTime2 };
            Quicks[2] = new ISetting[] { QuickTemp3, QuickAirLevel3, QuickWorkTime3 };

            OnRequseterChanged();
        }

        /// <summary>
        /// Besides this class's own properties, it also assigns the base members Switch and Error;
        /// temperature values use TemperatureSetting, while percent and second values get their
        /// Unit.
        /// </summary>
        protected override void CreateSettings()
        {
            Temp = new TemperatureSetting(this, DeviceLangs.Temp);
            AirLevel = new Setting(this, DeviceLangs.AirLevel);
            WorkTime = new Setting(this, DeviceLangs.WorkTime, Unit.Second);
            SetTemp = new TemperatureSetting(this, DeviceLangs.SetTemp);
            SetAirLevel = new Setting(this, DeviceLangs.SetAirLevel, Unit.Percent);
            SetWorkTime = new Setting(this, DeviceLangs.SetWorkTime, Unit.Second);
            Switch = new SwitchSetting(this, DeviceLangs.Air);
            SuctionPenSwitch = new SwitchSetting(this, DeviceLangs.SuctionPen);
            QuickTemp1 = new TemperatureSetting(this, DeviceLangs.QuickTemp1);
            QuickAirLevel1 = new Setting(this, DeviceLangs.QuickAirLevel1, Unit.Percent);
            QuickWorkTime1 = new Setting(this, DeviceLangs.QuickWorkTime1, Unit.Second);


            QuickTemp2 = new TemperatureSetting(this, DeviceLangs.QuickTemp2);
            QuickAirLevel2 = new Setting(this, DeviceLangs.QuickAirLevel2, Unit.Percent);
            QuickWorkTime2 = new Setting(this, DeviceLangs.QuickWorkTime2, Unit.Second);


            QuickTemp3 = new TemperatureSetting(this, DeviceLangs.QuickTemp3);
            QuickAirLevel3 = new Setting(this, DeviceLangs.QuickAirLevel3, Unit.Percent);
            QuickWorkTime3 = new Setting(this, DeviceLangs.QuickWorkTime3, Unit.Second);
            CompensateTemp = new TemperatureSetting(this, DeviceLangs.CompensateTemp);
            // The default passed is the Value of the second entry of
            // DeviceLangs.ParameterLockValue, so that collection needs at least two entries.
            ParameterLock = new Setting(this, DeviceLangs.ParameterLock, DeviceLangs.ParameterLockValue, DeviceLangs.ParameterLockValue.ElementAt(1).Value);
            // Both profile settings are flagged ShowInDetail = false and are also removed from
            // GetSettings in the constructor.
            WorkProfileId = new Setting(this, DeviceLangs.WorkProfileId) { ShowInDetail = false };
            ProfileParam = new BytesSetting (this, DeviceLangs.ProfileParamter)
            {
                ShowInDetail = false
            };
            // Error takes its value table from DeviceLangs.Old8102ErrorValue, with
            // DeviceLangs.None as the last argument.
            Error = new Setting(this, DeviceLangs.Error, DeviceLangs.Old8102ErrorValue, DeviceLangs.None);
        }

        /// <summary>
        /// Defaults: set temperature 350 at 50 percent air and work time 0, which the SetWorkTime
        /// summary calls continuous work; the three presets are 200, 350 and 400 degrees, each at
        /// 50 percent and time 0.
        /// </summary>
        public override void InitializeSettings()
        {
            SetTemp.Value = 350;
            SetAirLevel.Value = 50;
            SetWorkTime.Value = 0;
            QuickTemp1.Value = 200;
            QuickAirLevel1.Value = 50;
            QuickWorkTime1.Value = 0;
            QuickTemp2.Value = 350;
            QuickAirLevel2.Value = 50;
            QuickWorkTime2.Value = 0;
            QuickTemp3.Value = 400;
            QuickAirLevel3.Value = 50;
            QuickWorkTime3.Value = 0;
            CompensateTemp.Value = 0;
            // After the explicit values, any setting in GetSettings still null becomes 0, while
            // null entries in the list are skipped.
            GetSettings.ForEach(setting => { if (setting != null && setting.Value == null) { setting.Value = 0; } });
        }

        /// <summary>
        /// The two names line up with the keys Index and Index + 1 that
        /// ReadRealtimeProfileNodesAsync returns; each is the tool name plus the default-language
        /// text of the setting's name key.
        /// </summary>
        public override List<string> GetRealtimeProfileNames()
        {
            return new List<string>()
            {
               $"{Name}-{LanguageManager.GetStringValueForDefault(Temp.NameLanguageKey)}",
               $"{Name}-{LanguageManager.GetStringValueForDefault(AirLevel.NameLanguageKey)}",
            };
        }

        /// <summary>
        /// Keys are Index for temperature and Index + 1 for air level; with Index 2, a full read
        /// gives {2: temp, 3: air}. A failed read leaves its key out, so the map can be empty.
        /// </summary>
        public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            var ret = new Dictionary<int, int>();

            var mresp = await Temp.ReadAsync();

            // With version "0.4", the Temp read hook also fills AirLevel from the same block, so no
            // second read is sent.
            if (OnwerDevice.Requester.Version == "0.4")
            {
                if (mresp?.ReadResp != null && Temp.Value != null)
                {
                    ret.Add(Index, (int)Temp.Value);
                    // AirLevel.Value here was filled by the Temp.ReadDone hook from the same
                    // response, not by its own read.
                    ret.Add(Index + 1, (int)AirLevel.Value);
                }
            }
            else
            {
                if (mresp?.ReadResp != null && Temp.Value != null)
                {
                    ret.Add(Index, (int)Temp.Value);
                }

                mresp = await AirLevel.ReadAsync();

                // A failed air-level read leaves mresp.ReadResp null, so the Index + 1 key is left
                // out.
                if (mresp?.ReadResp != null && Temp.Value != null)
                {
                    ret.Add(Index + 1, (int)AirLevel.Value);
                }
            }

            return ret;
        }


        /// <summary>
        /// Running the base handling first, then rewiring, means a new requester, possibly with
        /// another version, gets the hooks that match its version.
        /// </summary>
        protected override void RequseterChanged()
        {
            base.RequseterChanged();

            OnRequseterChanged();
        }

        private void OnRequseterChanged()
        {
            // This returns while the preset rows are unset, during construction before the body
            // fills them, and while the device has no requester.
            if (Quicks[0] == null || OnwerDevice.Requester == null) return;

            // The version is matched as the exact string "0.4"; any other value, including null,
            // takes the per-setting path.
            if (OnwerDevice.Requester.Version == "0.4")
            {
                // For each preset row, items 1 and 2 are inserted right after the row's head in
                // DetailSettings; the inner bound is Quicks.Length, which is 3, the same as a
                // row's length. Example: head at 5 puts the air level at 6 and the time at 7; if
                // the head is absent, IndexOf returns -1 and the inserts land at 0 and 1.
                for (int i = 0; i < Quicks.Length; i++)
                {
                    var head = DetailSettings.IndexOf(Quicks[i][0]);

                    for (int j = 1; j < Quicks.Length; j++)
                    {
                        DetailSettings.Insert(head + j, Quicks[i][j]);
                    }
                }

                // A single Temp read returns the whole live block, which is split into
                // temperature, air level and work time.
                Temp.ReadDone = response =>
                {
                    _UpdateTimeLevelTimeValue(RealtimeData, response.ReadResp.Data, false);
                };

                // On a write, the value passed in is taken to be an object array of the three
                // values in RealtimeData order.
                Temp.WriteDone = (value, response) =>
                {
                    _UpdateTimeLevelTimeValue(RealtimeData, value, true);
                };

                // The same read and write pairing is repeated for each preset row, keyed on that
                // row's temperature setting.
                Quicks[0][0].ReadDone = response => {
                    _UpdateTimeLevelTimeValue(Quicks[0], response.ReadResp.Data, false);
                };

                Quicks[0][0].WriteDone = (value, response) =>
                {
                    _UpdateTimeLevelTimeValue(Quicks[0], value, true);
                };

                Quicks[1][0].ReadDone = response =>
                {
                    _UpdateTimeLevelTimeValue(Quicks[1], response.ReadResp.Data, false);
                };

                Quicks[1][0].WriteDone = (value, response) =>
                {
                    _UpdateTimeLevelTimeValue(Quicks[1], value, true);
                };

                Quicks[2][0].ReadDone = response =>
                {
                    _UpdateTimeLevelTimeValue(Quicks[2], response.ReadResp.Data, false);
                };
                Quicks[2][0].WriteDone = (value, response) =>
                {
                    _UpdateTimeLevelTimeValue(Quicks[2], value, true);
                };
            }
            else
            {
                // Other versions put back the default request-done handling, with RequestFlag.All,
                // on the four settings whose hooks the "0.4" branch replaces.
                Temp.UseDefaultRequsetDone(RequestFlag.All);
                Quicks[0][0].UseDefaultRequsetDone(RequestFlag.All);
                Quicks[1][0].UseDefaultRequsetDone(RequestFlag.All);
                Quicks[2][0].UseDefaultRequsetDone(RequestFlag.All);
            }
        }

        /// <summary>
        /// When reading, each value is a big-endian 16-bit word: byte i*2 is the high byte and byte
        /// i*2+1 the low byte. Example: bytes 01 5E 00 32 00 00 give 350, 50, 0. When writing,
        /// values[i] is copied as is. Either array must hold at least as many items as settings, or
        /// the loop fails.
        /// </summary>
        private void _UpdateTimeLevelTimeValue(ISetting[] settings, object value, bool isWrite)
        {
            if (isWrite)
            {
                var values = value as object[];
                for (int i = 0; i < settings.Length; i++)
                {
                    settings[i].Value = values[i];
                }
            }
            else
            {
                var values = value as byte[];

                for (int i = 0; i < settings.Length; i++)
                {
                    settings[i].Value = (values[i * 2] << 8) | (values[i * 2 + 1]);
                }
            }
        }
        /// <summary>
        /// One entry, named from Index + 1: with Index 0, the key is "tool1_temp", of type int.
        /// </summary>
        public override Dictionary<string, Type> GetMainSettingStructre()
        {
            return new()
            {
                [$"tool{Index + 1}_temp"] = typeof(int),
            };
        }

        /// <summary>
        /// A response with no read result gives (false, [null]); otherwise (true, [Temp.Value]). On
        /// version "0.4", the same read also refreshes AirLevel and WorkTime through the Temp hook.
        /// </summary>
        public override async Task<Tuple<bool, object[]>> ReadMainSettingAsync(CancellationToken? cancellationToken = null)
        {
            var response = await Temp.ReadAsync();

            if (response?.ReadResp == null)
            {
                return new Tuple<bool, object[]>(false, new object[1]
                    {
                        null
                    });
            }
            else
            {
                return new Tuple<bool, object[]>(true, new object[]
                {
                        Temp.Value
                });
            }
        }
    }
}
