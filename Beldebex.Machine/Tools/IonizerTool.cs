/*
 * Models an ionizer tool whose main reading is a real-time ion balance voltage. The constructor
 * reconfigures settings on the owning device: it replaces the device's unit setting with a
 * voltage-unit choice and hides the unit, language and UI page settings from detail views.
 * CreateSettings builds the tool's own settings, and InitializeSettings writes fixed defaults and
 * then fills any remaining null values with 0. Both the realtime profile and the main-setting row
 * come from reading IonBalance, and the main row also reads Error. The two keys from
 * GetMainSettingStructre match, by position, the two values ReadMainSettingAsync returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Language;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;

namespace Beldebex.Machine.Tools
{
    public class IonizerTool : ToolBase
    {
        public override ToolType Type => ToolType.Ionizer;

        #region Setting

        public ISetting SetAirLevel { get; private set; }

        public ISetting IonAlarmOffset { get; private set; }

        public ISetting CleanPeriod { get; private set; }

        public ISetting IsLockParam { get; private set; }

        /// <summary>
        /// 实时平衡电压
        /// </summary>
        public ISetting IonBalance { get; private set; }

        public ISetting WorkState { get; private set; }

        public ISetting TotalWorkTime { get; private set; }

        public ISetting TotalErrorCount { get; private set; }

        #endregion

        public IonizerTool(IDevice device) : base(device)
        {
            // Hides the unit setting the device already has before the property is replaced. The
            // new setting below is hidden too once its value is set to 0.
            device.Unit.ShowInDetail = false;
            // The new unit setting is owned by the device's common tool, not by this tool, and
            // offers the voltage unit list.
            device.Unit = new Setting(device.CommonTool, DeviceLangs.IonBalanceUnit, DeviceLangs.VoltageUnits);
            device.Unit.Value = 0;
            device.Unit.ShowInDetail = false;
            device.Language.ShowInDetail = false;
            device.UiPage.ShowInDetail = false;
        }

        protected override void CreateSettings()
        {
            this.Error = new Setting(this, DeviceLangs.Error, DeviceLangs.ErrorValue, DeviceLangs.None);
            this.SetAirLevel = new Setting(this, DeviceLangs.AirLevel);
            this.IonAlarmOffset = new Setting(this, DeviceLangs.IonAlarmOffset, Unit.Voltage);
            this.CleanPeriod = new Setting(this, DeviceLangs.CleanPeriod, Unit.Hour);
            this.Switch = new SwitchSetting(this, DeviceLangs.Fan);
            // Passes the second entry of ParameterLockValue as the last argument. ElementAt(1)
            // throws if that collection has fewer than two entries.
            this.IsLockParam = new Setting(this, DeviceLangs.ParameterLock, DeviceLangs.ParameterLockValue,
                DeviceLangs.ParameterLockValue.ElementAt(1).Value);
            this.IonBalance = new Setting(this, DeviceLangs.IonBalance, Unit.Voltage);
            this.WorkState = new Setting(this, DeviceLangs.WorkState, DeviceLangs.WorkStateValue, DeviceLangs.Error);
            this.TotalWorkTime = new UnitU32Setting(this, DeviceLangs.TotalWorkTime, DeviceLangs.Minute);
            this.TotalErrorCount = new U32Setting(this, DeviceLangs.TotalError);
        }

        public override void InitializeSettings()
        {
            // Air level 1, alarm offset 30 V and clean period 8 h are set first, so the null-to-0
            // pass below only touches the other settings.
            this.SetAirLevel.Value = 1;
            this.IonAlarmOffset.Value = 30;
            this.CleanPeriod.Value = 8;
            this.GetSettings.ForEach(setting =>
            {
                if (setting.Value == null)
                {
                    setting.Value = 0;
                }
            });
        }

        public override List<string> GetRealtimeProfileNames()
        {
            // Returns one curve name, the tool name and the default-language IonBalance name
            // joined by "-".
            return new List<string>()
            {
                Name + "-" + LanguageManager.GetStringValueForDefault(IonBalance.NameLanguageKey)
            };
        }

        public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            var dic = new Dictionary<int, int>();
            // Adds an entry keyed by this tool's Index only if the read returns a response and
            // IonBalance holds a value; otherwise the dictionary is empty. The (int) cast unboxes,
            // so the value must be stored as an int.
            var ioRes = await IonBalance.ReadAsync();
            if (ioRes?.ReadResp != null && IonBalance.Value != null)
            {
                dic.Add(Index, (int)IonBalance.Value);
            }

            return dic;
        }

        #region 工具主设置读取

        public override Dictionary<string, Type> GetMainSettingStructre()
        {
            // Column names are 1-based. Index 0 gives "tool1_ion_balance" and "tool1_error_info".
            return new Dictionary<string, Type>()
            {
                {
                    $"tool{Index + 1}_ion_balance", typeof(int)
                },
                {
                    $"tool{Index + 1}_error_info", typeof(string)
                }
            };
        }

        public override async Task<Tuple<bool, object[]>> ReadMainSettingAsync(CancellationToken? cancellationToken =
            null)
        {
            // Reads IonBalance and then Error, one after the other. A failed read leaves null in
            // its slot, so the array always has two entries. The flag is true if at least one read
            // succeeded. For example, if IonBalance fails and Error succeeds, the result is (true,
            // [null, error text]).
            var result = new List<object>();
            var successCount = 0;
            var ioRes = await this.IonBalance.ReadAsync();
            if (ioRes?.ReadResp != null)
            {
                result.Add(this.IonBalance.Value);
                successCount++;
            }
            else
            {
                result.Add(null);
            }

            var erRes = await this.Error.ReadAsync();
            if (erRes?.ReadResp != null)
            {
                // Stores the Error setting's string form rather than its raw value, matching the
                // string type declared for this column.
                result.Add(Error.ToString());
                successCount++;
            }
            else
            {
                result.Add(null);
            }

            return new Tuple<bool, object[]>(successCount > 0, result.ToArray());
        }

        #endregion
    }
}
