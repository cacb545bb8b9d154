using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Beldebex.Language;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// Ionizer: one realtime channel (ion balance) and two main-setting fields, ion_balance then
    /// error_info, in that order.
    /// </summary>
    public class IonizerTool : ToolBase
    {
        public override ToolType Type { get { return ToolType.Ionizer; } }

        public Settings.ISetting SetAirLevel { get; private set; }

        public Settings.ISetting IonAlarmOffset { get; private set; }

        public Settings.ISetting CleanPeriod { get; private set; }

        public Settings.ISetting IsLockParam { get; private set; }

        public Settings.ISetting IonBalance { get; private set; }

        public Settings.ISetting WorkState { get; private set; }

        public Settings.ISetting TotalWorkTime { get; private set; }

        public Settings.ISetting TotalErrorCount { get; private set; }

        public IonizerTool(IDevice device) : base(device)
        {
            // The old unit setting is hidden before it is replaced, and the replacement is hidden
            // too, so neither copy appears in the detail list.
            device.Unit.ShowInDetail = false;
            device.Unit = new Settings.Setting(device.CommonTool, Devices.DeviceLangs.IonBalanceUnit, Devices.DeviceLangs.VoltageUnits);
            device.Unit.Value = 0;
            device.Unit.ShowInDetail = false;

            device.Language.ShowInDetail = false;
            device.UiPage.ShowInDetail = false;
        }

        protected override void CreateSettings()
        {
            Error = new Settings.Setting(this, Devices.DeviceLangs.Error, Devices.DeviceLangs.ErrorValue, Devices.DeviceLangs.None);

            SetAirLevel = new Settings.Setting(this, Devices.DeviceLangs.AirLevel);
            
            IonAlarmOffset = new Settings.Setting(this, Devices.DeviceLangs.IonAlarmOffset, Unit.Voltage);

            CleanPeriod = new Settings.Setting(this, Devices.DeviceLangs.CleanPeriod, Unit.Hour);

            Switch = new Settings.SwitchSetting(this, Devices.DeviceLangs.Air);

            // The default lock value is the second entry of ParameterLockValue, so that list needs
            // at least two entries or ElementAt throws.
            IsLockParam = new Settings.Setting(this, Devices.DeviceLangs.ParameterLock, Devices.DeviceLangs.ParameterLockValue, Devices.DeviceLangs.ParameterLockValue.ElementAt(1).Value);

            IonBalance = new Settings.Setting(this, Devices.DeviceLangs.IonBalance, Unit.Voltage);

            WorkState = new Settings.Setting(this, Devices.DeviceLangs.WorkState, Devices.DeviceLangs.WorkStateValue, Devices.DeviceLangs.Error);

            TotalWorkTime = new Settings.UnitU32Setting(this, Devices.DeviceLangs.TotalWorkTime, Devices.DeviceLangs.Minute);

            TotalErrorCount = new Settings.U32Setting(this, Devices.DeviceLangs.TotalError, null);
        }

        public override void InitializeSettings()
        {
            SetAirLevel.Value = 1;
            IonAlarmOffset.Value = 30;
            CleanPeriod.Value = 8;

            // Settings with no explicit default, including read-back values such as IonBalance and
            // WorkState, get 0 here, so later unboxing casts never see null.
            GetSettings.ForEach(setting =>
            {
                if (setting.Value == null)
                {
                    setting.Value = 0;
                }
            });
        }

        public override List<string> GetRealtimeProfileNames()
        {
            return new List<string>() {
                Name + "-" + LanguageManager.GetStringValueForCurrent(IonBalance.NameLanguageKey),
             };
        }

        public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            var nodes = new Dictionary<int, int>();
            var response = await IonBalance.ReadAsync();
            // A node is added only when the device answered and a value exists. Otherwise the
            // result is empty and has no key for this Index.
            if (response?.ReadResp != null && IonBalance.Value != null)
            {
                // Unboxing needs Value to hold an Int32. Another boxed numeric type throws here.
                nodes.Add(Index, (Int32)IonBalance.Value);
            }
            return nodes;
        }

        public override Dictionary<string, Type> GetMainSettingStructre()
        {
            return new Dictionary<string, Type>()
            {
                { "ion_balance", typeof(Int32) },
                { "error_info", typeof(String) },
            };
        }

        /// <summary>
        /// The array follows the key order of GetMainSettingStructre, with null in a slot whose
        /// read failed. The flag is true when at least one of the two reads succeeded.
        /// </summary>
        public override async Task<Tuple<bool, object[]>> ReadMainSettingAsync(System.Threading.CancellationToken? cancellationToken = null)
        {
            var args = new List<object>();
            var changed = 0;

            if ((await IonBalance.ReadAsync()).ReadResp != null)
            {
                args.Add(IonBalance.Value);
                changed++;
            }
            else
            {
                args.Add(null);
            }

            if ((await Error.ReadAsync()).ReadResp != null)
            {
                args.Add(Error.ToString());
                changed++;
            }
            else
            {
                args.Add(null);
            }

            return new Tuple<bool, object[]>((changed > 0), args.ToArray());
        }
    }
}
