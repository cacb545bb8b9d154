/*
 * Base for tools attached to a device. It fixes the tool's index and register offset, creates a
 * Model setting plus the subclass's settings, then binds them to the device's requester. The
 * constructor order matters: the offset is computed first, then CreateSettings runs, then
 * temperature settings are gathered, and finally RequseterChanged builds GetSettings and
 * DetailSettings. A change to Model's value raises Name, and a new device Requester rebinds
 * everything unless IsEnabledRequesterChanged is false.
 */
namespace Beldebex.Machine.Tools;

using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;

public abstract class ToolBase : ObservableObject, ITool, IRead, IProfile
{
    public virtual ToolType Type
    {
        get { return ToolType.Unknow; }
    }

    public int Index { get; protected set; }
    public virtual ushort RegisterOffset { get; set; }
    public IDevice OnwerDevice { get; protected set; }

    public virtual string Name
    {
        get
        {
            // Name is the one-based index. The Model setting's text is appended when it is
            // non-empty, e.g. Index 0 with model "X" gives "1: X".
            if (Model.Value == null || (string)Model.Value == "")
                return $"{Index + 1}";
            else
                return $"{Index + 1}: {Model}";
        }
    }
    public bool IsSelected { get; set; }
    public bool IsEnabledRequesterChanged
    {
        get; set;
    } = true;

    public ISetting Switch
    {
        get; protected set;
    }
    public ISetting Model
    {
        get; protected set;
    }
    public ISetting Error
    {
        get; protected set;
    }
    public Statistics Statistics { get; protected set; }
    public virtual List<ISetting> GetSettings
    {
        get; protected set;
    }
    public virtual List<ISetting> DetailSettings
    {
        get; protected set;
    }
    public virtual List<ISetting> TemperatureSettings
    {
        get; protected set;
    }

    public ToolBase(IDevice device)
    {
        // Counts 0 and 1 both give Index 0, and a count of 3 gives 2.
        Index = device.Tools.Count == 0 ? 0 : device.Tools.Count - 1;
        OnwerDevice = device;

        // Runs before any setting exists. The offset is 0 when the device has no tools or no
        // requester; otherwise the requester derives it from the one-based index and Type.
        UpdateRegisterOffset();

        Model = new StringSetting(this, DeviceLangs.Model)
        {
            ShowInDetail = false,
            Value = ""
        };

        CreateSettings();

        // Gathered after CreateSettings, so the subclass's settings already exist when this is
        // called.
        TemperatureSettings = Setting.GetTemperatureSettings(this);
        ((ObservableObject)Model).PropertyChanged += OnModelPropertyChanged;
        ((ObservableObject)OnwerDevice).PropertyChanged += OnOnwerDevicePropertyChanged;

        RequseterChanged();
    }

    protected abstract void CreateSettings();

    public abstract void InitializeSettings();

    public abstract List<string> GetRealtimeProfileNames();

    public abstract Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync();

    private void UpdateRegisterOffset()
    {
        if (OnwerDevice.Tools.Count == 0 || OnwerDevice.Requester == null)
        {
            RegisterOffset = 0;
            return;
        }

        RegisterOffset = OnwerDevice.Requester.GetRegisterOffset(Index + 1, Type);
    }

    private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Setting.Value))
        {
            RaisePropertyChanged(nameof(Name));
        }
    }

    private void OnOnwerDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (IsEnabledRequesterChanged && e.PropertyName == nameof(IDevice.Requester))
        {
            RequseterChanged();
        }
    }

    protected virtual void RequseterChanged()
    {
        if (OnwerDevice.Requester == null)
            return;

        if (GetSettings != null)
        {
            // Each existing setting's Request is cleared before the new requester binds the
            // settings again.
            foreach (var setting in GetSettings)
            {
                if (setting != null)
                    setting.Request = null;
            }
        }

        OnwerDevice.Requester.BindSettings(this);
        GetSettings = Setting.GetGetSettings(this);
        // Only settings flagged ShowInDetail whose bound request is readable are kept. A setting
        // with no request is left out.
        DetailSettings = GetSettings.Where(s => s.ShowInDetail && (s.Request?.IsReadable ?? false)).ToList();
    }

    public virtual Dictionary<string, Type> GetMainSettingStructre()
    {
        return null;
    }

    /// <summary>
    /// The base returns null instead of a task, so callers have to check for null before awaiting
    /// unless a subclass overrides it.
    /// </summary>
    public virtual Task<Tuple<bool /*读取是否成功*/, object[] /*和Key个数相同*/>> ReadMainSettingAsync(System.Threading.CancellationToken? cancellationToken = null)
    {
        return null;
    }
}
