/*
 * Models a soldering tool that builds its temperature, delay, lock, work-state and heat-mode
 * settings and fills their defaults. It reads the live Temp setting both for realtime profiles and
 * for the main-setting summary. ToolBase's constructor calls CreateSettings, so these settings
 * exist before the requester binds them and builds GetSettings. Both read methods call
 * Temp.ReadAsync and treat a response with non-null ReadResp as success.
 */
namespace Beldebex.Machine.Tools;

using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;
using Beldebex.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class SolderTool : ToolBase
{
    public override ToolType Type
    {
        get { return ToolType.Solder; }
    }

    public ISetting SetTemp
    {
        get; private set;
    }
    public ISetting CompensateTemp
    {
        get; private set;
    }
    public ISetting IsLockTemp
    {
        get; private set;
    }
    public ISetting StandbyTemp
    {
        get; private set;
    }
    public ISetting StandbyOnDelay
    {
        get; private set;
    }
    public ISetting SleepOnDelay
    {
        get; private set;
    }
    public ISetting AlarmTemp
    {
        get; private set;
    }
    public ISetting QuickTemp1
    {
        get; private set;
    }
    public ISetting QuickTemp2
    {
        get; private set;
    }
    public ISetting QuickTemp3
    {
        get; private set;
    }
    public ISetting Temp
    {
        get; private set;
    }
    public ISetting WorkState
    {
        get; private set;
    }
    public ISetting HighHeatMode
    {
        get; private set;
    }

    public SolderTool(IDevice device) : base(device)
    {
    }

    protected override void CreateSettings()
    {
        // Error is declared on ToolBase but is created here along with the tool's own settings.
        Error = new Setting(this, DeviceLangs.Error, DeviceLangs.ErrorValue, DeviceLangs.None);

        SetTemp = new TemperatureSetting(this, DeviceLangs.SetTemp);
        CompensateTemp = new TemperatureSetting(this, DeviceLangs.CompensateTemp);
        // The default comes from the second entry of ParameterLockValue, and First throws if that
        // collection has fewer than two entries.
        IsLockTemp = new Setting(this, DeviceLangs.ParameterLock, DeviceLangs.ParameterLockValue, DeviceLangs.ParameterLockValue.Skip(1).First().Value);
        StandbyTemp = new TemperatureSetting(this, DeviceLangs.StandbyTemp);
        StandbyOnDelay = new Setting(this, DeviceLangs.StandbyOnDelay, Unit.Minute);
        SleepOnDelay = new Setting(this, DeviceLangs.SleepOnDelay, Unit.Minute);
        AlarmTemp = new TemperatureSetting(this, DeviceLangs.AlarmTemp);
        QuickTemp1 = new TemperatureSetting(this, DeviceLangs.QuickTemp1);
        QuickTemp2 = new TemperatureSetting(this, DeviceLangs.QuickTemp2);
        QuickTemp3 = new TemperatureSetting(this, DeviceLangs.QuickTemp3);
        Temp = new TemperatureSetting(this, DeviceLangs.Temp);
        WorkState = new Setting(this, DeviceLangs.WorkState, DeviceLangs.WorkStateValue, DeviceLangs.Error);
        HighHeatMode = new Setting(this, DeviceLangs.HighHeatMode, DeviceLangs.HighHeatModeValues);
    }

    public override void InitializeSettings()
    {
        SetTemp.Value = 350;
        QuickTemp1.Value = 200;
        QuickTemp2.Value = 350;
        QuickTemp3.Value = 400;
        CompensateTemp.Value = 0;
        StandbyTemp.Value = 200;
        StandbyOnDelay.Value = 1;
        SleepOnDelay.Value = 15;
        AlarmTemp.Value = 20;
        // Runs after the fixed defaults above, so only settings still null become 0. GetSettings
        // is assigned only once ToolBase has bound a requester.
        GetSettings.ForEach(setting =>
        {
            if (setting.Value == null)
                setting.Value = 0;
        });
    }

    public override List<string> GetRealtimeProfileNames()
    {
        // Returns one name: the tool name, a hyphen, then Temp's localized name. For example, the
        // first tool with an empty model gives "1-" followed by that name.
        return [Name + "-" + LanguageManager.GetStringValueForCurrent(Temp.NameLanguageKey)];
    }

    public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
    {
        var dic = new Dictionary<int, int>();
        var resp = await Temp.ReadAsync();
        // An entry keyed by Index is added only when the read returned data and Temp.Value is
        // non-null. Otherwise the dictionary stays empty.
        if (resp != null && resp.ReadResp != null)
        {
            if (Temp.Value != null)
                dic.Add(Index, (int)Temp.Value);
        }
        return dic;
    }

    public override Dictionary<string, Type> GetMainSettingStructre()
    {
        // The key is one-based, so Index 0 yields "tool1_temp", the single key read by
        // ReadMainSettingAsync.
        return new Dictionary<string, Type>()
        {
            [$"tool{Index + 1}_temp"] = typeof(int)
        };
    }
    public override async Task<Tuple<bool, object[]>> ReadMainSettingAsync(System.Threading.CancellationToken? cancellationToken = null)
    {
        var resp = await Temp.ReadAsync();
        // On success the array holds Temp.Value. On failure it holds one null element, so the
        // length still matches the one key.
        if (resp?.ReadResp != null)
            return new Tuple<bool, object[]>(true, [Temp.Value]);
        return new Tuple<bool, object[]>(false, new object[1]);
    }
}
