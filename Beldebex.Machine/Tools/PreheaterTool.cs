/*
 * Models a preheater tool named by a letter taken from its index, plus its model when one is set.
 * It holds temperature, delay and quick-heat preset settings. The constructor limits the device's
 * parameter lock to level 1. CreateSettings builds every setting and gives the work-mode, sensor,
 * power, rise-rate and work-time settings 0 up front. InitializeSettings then writes the heating
 * defaults and sets any value still null to 0. The live Temp reading feeds both the single
 * realtime-profile curve and the single main-setting column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Language;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;

namespace Beldebex.Machine.Tools
{
    public class PreheaterTool : ToolBase
    {
        public override ToolType Type => ToolType.Preheater;

        public override string Name
        {
            get
            {
                // Index 0 maps to 'A' and 1 to 'B'. With no model the name is just the letter.
                // With model "X", index 0 gives "A:X", where the interpolation uses Model's own
                // ToString.
                char chNum = (char)('A' + this.Index);
                // The (string) cast requires a non-null Model.Value to actually be a string.
                if (this.Model.Value == null || (string)this.Model.Value == "")
                {
                    return chNum.ToString();
                }

                return $"{chNum}:{this.Model}";
            }
        }

        #region Setting

        public ISetting SetTemp { get; private set; }

        public ISetting CompensateTemp { get; private set; }

        public ISetting IsLockTemp { get; private set; }

        public ISetting StandbyTemp { get; private set; }

        public ISetting StandbyOnDelay { get; private set; }

        public ISetting SleepOnDelay { get; private set; }

        public ISetting AlarmTemp { get; private set; }

        public ISetting QuickTemp1 { get; private set; }

        public ISetting QuickTemp2 { get; private set; }

        public ISetting QuickWorkTime2 { get; private set; }

        public ISetting QuickTemp3_1 { get; private set; }

        public ISetting QuickWorkTime3_1 { get; private set; }

        public ISetting QuickTemp3_2 { get; private set; }

        public ISetting QuickWorkTime3_2 { get; private set; }

        /// <summary>
        /// 实时温度
        /// </summary>
        public ISetting Temp { get; private set; }

        public ISetting WorkState { get; private set; }

        public ISetting HighHeatMode { get; private set; }

        public ISetting ExternalTemp { get; private set; }

        public ISetting WorkMode { get; private set; }

        public ISetting SensorMode { get; private set; }

        public ISetting MaxPower { get; private set; }

        public ISetting MinPower { get; private set; }

        public ISetting RiseRate { get; private set; }

        public ISetting WorkTime { get; private set; }

        #endregion

        public PreheaterTool(IDevice device) : base(device)
        {
            device.ParamLockMaxLevel = 1;
        }

        #region 设置

        protected override void CreateSettings()
        {
            Switch = new SwitchSetting(this, DeviceLangs.Preheater);
            Error = new Setting(this, DeviceLangs.Error, DeviceLangs.ErrorValue, DeviceLangs.None);
            SetTemp = new TemperatureSetting(this, DeviceLangs.SetTemp);
            CompensateTemp = new TemperatureSetting(this, DeviceLangs.CompensateTemp);
            // Uses the second ParameterLockValue entry as the last argument. ElementAt(1) throws
            // if there are fewer than two entries.
            IsLockTemp = new Setting(this, DeviceLangs.ParameterLock, DeviceLangs.ParameterLockValue,
                DeviceLangs.ParameterLockValue.ElementAt(1).Value);
            StandbyTemp = new TemperatureSetting(this, DeviceLangs.StandbyTemp);
            StandbyOnDelay = new Setting(this, DeviceLangs.StandbyOnDelay, Unit.Minute);
            SleepOnDelay = new Setting(this, DeviceLangs.SleepOnDelay, Unit.Minute);
            AlarmTemp = new TemperatureSetting(this, DeviceLangs.AlarmTemp);
            QuickTemp1 = new TemperatureSetting(this, DeviceLangs.QuickTemp1);
            QuickTemp2 = new TemperatureSetting(this, DeviceLangs.QuickTemp2);
            QuickWorkTime2 = new Setting(this, DeviceLangs.QuickWorkTime2, Unit.Second);
            // The two third quick presets share the QuickTemp3 and QuickWorkTime3 names, so they
            // show identical labels and differ only by property.
            QuickTemp3_1 = new TemperatureSetting(this, DeviceLangs.QuickTemp3);
            QuickWorkTime3_1 = new Setting(this, DeviceLangs.QuickWorkTime3, Unit.Second);
            QuickTemp3_2 = new TemperatureSetting(this, DeviceLangs.QuickTemp3);
            QuickWorkTime3_2 = new Setting(this, DeviceLangs.QuickWorkTime3, Unit.Second);
            Temp = new TemperatureSetting(this, DeviceLangs.Temp);
            WorkState = new Setting(this, DeviceLangs.WorkState, DeviceLangs.WorkStateValue, DeviceLangs.Error);
            HighHeatMode = new Setting(this, DeviceLangs.HighHeatMode, DeviceLangs.HighHeatModeValues);
            ExternalTemp = new TemperatureSetting(this, DeviceLangs.ExternalTemp);
            // These six settings get 0 here at creation. InitializeSettings does not set them
            // again, and the null fill skips them because they are not null.
            WorkMode = new Setting(this, DeviceLangs.WorkMode, DeviceLangs.WorkModeValues) { Value = 0 };
            SensorMode = new Setting(this, DeviceLangs.SensorMode, DeviceLangs.SensorModeValues) { Value = 0 };
            MinPower = new Setting(this, DeviceLangs.MinPower) { Value = 0 };
            MaxPower = new Setting(this, DeviceLangs.MaxPower) { Value = 0 };
            RiseRate = new Setting(this, DeviceLangs.RiseRate) { Value = 0 };
            WorkTime = new Setting(this, DeviceLangs.WorkTime) { Value = 0 };
        }

        public override void InitializeSettings()
        {
            // Defaults are 350 for the working temperature, 80 for the first quick preset, 200 for
            // 100 s, 300 for 100 s and 400 for 200 s. Standby is 200 after 1 minute, sleep comes
            // after 15 minutes, and the alarm value is 20.
            SetTemp.Value = 350;
            QuickTemp1.Value = 80;
            QuickTemp2.Value = 200;
            QuickWorkTime2.Value = 100;
            QuickTemp3_1.Value = 300;
            QuickWorkTime3_1.Value = 100;
            QuickTemp3_2.Value = 400;
            QuickWorkTime3_2.Value = 200;
            CompensateTemp.Value = 0;
            StandbyTemp.Value = 200;
            StandbyOnDelay.Value = 1;
            SleepOnDelay.Value = 15;
            AlarmTemp.Value = 20;
            // Runs after the explicit defaults, so it only zeroes settings that are still null,
            // such as the switch and the live readings.
            foreach (ISetting setting in this.GetSettings)
            {
                if (setting.Value == null)
                {
                    setting.Value = 0;
                }
            }
        }

        #endregion

        #region 趋势读取

        public override List<string> GetRealtimeProfileNames()
        {
            // One curve name: the tool name and the default-language Temp name, for example "A:X-"
            // followed by that name.
            return new List<string>()
            {
                Name + "-" + LanguageManager.GetStringValueForDefault(Temp.NameLanguageKey)
            };
        }

        public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            var dic = new Dictionary<int, int>();
            // Adds an entry keyed by Index only when the read gets a response and Temp has a
            // value. Otherwise the dictionary is empty. The (int) cast unboxes, so Temp must hold
            // an int.
            var tempRes = await Temp.ReadAsync();
            if (tempRes?.ReadResp != null && Temp.Value != null)
            {
                dic.Add(Index, (int)Temp.Value);
            }

            return dic;
        }

        #endregion

        #region 工具主设置读取

        public override Dictionary<string, Type> GetMainSettingStructre()
        {
            // A single column; index 0 yields "tool1_temp".
            return new Dictionary<string, Type>()
            {
                {
                    $"tool{Index + 1}_temp", typeof(int)
                },
            };
        }

        public override async Task<Tuple<bool, object[]>> ReadMainSettingAsync(CancellationToken? cancellationToken =
            null)
        {
            // On a response, returns true with the current Temp value. On failure, it returns
            // false with a one-element array holding null, so the row still has one entry matching
            // the structure.
            var tempRes = await this.Temp.ReadAsync();
            if (tempRes?.ReadResp != null)
            {
                return new Tuple<bool, object[]>(true, new object[]
                {
                    Temp.Value,
                });
            }

            return new Tuple<bool, object[]>(false, new object[1]);
        }

        #endregion
    }
}
