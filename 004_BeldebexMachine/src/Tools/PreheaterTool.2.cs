using Beldebex.Language;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// Preheater: named by a letter taken from Index, with one realtime channel and one
    /// main-setting field (temp).
    /// </summary>
    public class PreheaterTool : ToolBase
    {
        public override ToolType Type { get { return ToolType.Preheater; } }

        public override string Name
        {
            get
            {
                // Index 0 gives 'A' and 1 gives 'B'. With a Model of "X1", Index 1 yields "B:X1".
                // Only Index 0 to 25 maps to a letter.
                var type = System.Convert.ToChar('A' + Index);
                // Model.Value must be null or a string, or this cast throws.
                if (Model.Value == null || (String)Model.Value == "")
                    return type.ToString();
                else
                    return String.Format("{0}:{1}", type, Model);
            }
        }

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

        public PreheaterTool(IDevice device) : base(device)
        {
            device.ParamLockMaxLevel = 1;
        }

        protected override void CreateSettings()
        {
            Switch = new SwitchSetting(this, Devices.DeviceLangs.Preheater);
            Error = new Settings.Setting(this, Devices.DeviceLangs.Error, Devices.DeviceLangs.ErrorValue, Devices.DeviceLangs.None);
            SetTemp = new TemperatureSetting(this, Devices.DeviceLangs.SetTemp);

            CompensateTemp = new TemperatureSetting(this, Devices.DeviceLangs.CompensateTemp);
            // Default is the second ParameterLockValue entry, so that list needs at least two
            // entries.
            IsLockTemp = new Settings.Setting(this, Devices.DeviceLangs.ParameterLock, Devices.DeviceLangs.ParameterLockValue, Devices.DeviceLangs.ParameterLockValue.ElementAt(1).Value);
            StandbyTemp = new TemperatureSetting(this, Devices.DeviceLangs.StandbyTemp);
            StandbyOnDelay = new Settings.Setting(this, Devices.DeviceLangs.StandbyOnDelay, Unit.Minute);
            SleepOnDelay = new Settings.Setting(this, Devices.DeviceLangs.SleepOnDelay, Unit.Minute);
            AlarmTemp = new TemperatureSetting(this, Devices.DeviceLangs.AlarmTemp);
            QuickTemp1 = new TemperatureSetting(this, Devices.DeviceLangs.QuickTemp1);
            QuickTemp2 = new TemperatureSetting(this, Devices.DeviceLangs.QuickTemp2);
            QuickWorkTime2 = new Settings.Setting(this, Devices.DeviceLangs.QuickWorkTime2, Unit.Second);
            // The two QuickTemp3 settings share one language key, and so do the two QuickWorkTime3
            // ones. They show the same name and differ only by property.
            QuickTemp3_1 = new TemperatureSetting(this, Devices.DeviceLangs.QuickTemp3);
            QuickWorkTime3_1 = new Settings.Setting(this, Devices.DeviceLangs.QuickWorkTime3, Unit.Second);
            QuickTemp3_2 = new TemperatureSetting(this, Devices.DeviceLangs.QuickTemp3);
            QuickWorkTime3_2 = new Settings.Setting(this, Devices.DeviceLangs.QuickWorkTime3, Unit.Second);
            Temp = new TemperatureSetting(this, Devices.DeviceLangs.Temp);
            WorkState = new Settings.Setting(this, Devices.DeviceLangs.WorkState, Devices.DeviceLangs.WorkStateValue, Devices.DeviceLangs.Error);
            HighHeatMode = new Settings.Setting(this, Devices.DeviceLangs.HighHeatMode, Devices.DeviceLangs.HighHeatModeValues);
            ExternalTemp = new TemperatureSetting(this, Devices.DeviceLangs.ExternalTemp);

            // These start with a value at creation, so the zero fill in InitializeSettings leaves
            // them untouched.
            WorkMode = new Settings.Setting(this, Devices.DeviceLangs.WorkMode, Devices.DeviceLangs.WorkModeValues) { Value = (Int32)0 };
            SensorMode = new Settings.Setting(this, Devices.DeviceLangs.SensorMode, Devices.DeviceLangs.SensorModeValues) { Value = 0 };

            MinPower = new Settings.Setting(this, Devices.DeviceLangs.MinPower) { Value = 0 };
            MaxPower = new Settings.Setting(this, Devices.DeviceLangs.MaxPower) { Value = 0 };
            RiseRate = new Settings.Setting(this, Devices.DeviceLangs.RiseRate) { Value = 0 };
            WorkTime = new Settings.Setting(this, Devices.DeviceLangs.WorkTime) { Value = 0 };
        }

        public override void InitializeSettings()
        {
            // Quick preset 2 pairs 200 with 100 s. Preset 3 pairs 300 with 100 s and 400 with 200
            // s. Standby starts after 1 minute and sleep after 15 minutes.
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

            // Anything still null, such as Temp or ExternalTemp, becomes 0 so the Int32 unboxing
            // in the read methods does not hit null.
            foreach (var set in GetSettings)
            {
                if (set.Value == null)
                {
                    set.Value = 0;
                }
            }
        }

        public override List<string> GetRealtimeProfileNames()
        {
            return new List<string>() {
                Name + "-" + LanguageManager.GetStringValueForCurrent(Temp.NameLanguageKey),
            };
        }

        public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            var nodes = new Dictionary<int, int>();
            var response = await Temp.ReadAsync();
            // No node is added when there is no answer or no value, so the dictionary may be
            // empty.
            if (response?.ReadResp != null && Temp.Value != null)
            {
                nodes.Add(Index, (Int32)Temp.Value);
            }
            return nodes;
        }

        public override Dictionary<string, Type> GetMainSettingStructre()
        {
            return new Dictionary<string, Type>()
            {
                { "temp", typeof(Int32) },
            };
        }

        /// <summary>
        /// On a failed read the array still holds one null slot, so its length matches the single
        /// key of GetMainSettingStructre.
        /// </summary>
        public override async Task<Tuple<bool, object[]>> ReadMainSettingAsync(System.Threading.CancellationToken? cancellationToken = null)
        {
            var response = await Temp.ReadAsync();
            if (response.ReadResp != null)
            {
                return new Tuple<bool, object[]>(true, new object[]
                {
                    Temp.Value,
                });
            }

            return new Tuple<bool, object[]>(false, new object[1]);
        }
    }
}
