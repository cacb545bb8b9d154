using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Settings;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// Tool for an unrecognised type. Its name and setting lists come straight from the owning
    /// device, and it has no realtime profile.
    /// </summary>
    public class DummyTool : ToolBase, ITool, IRead, IProfile
    {
        public override ToolType Type { get { return ToolType.Unknow; } }

        public override string Name
        {
            get
            {
                // Null when the device has no Model.
                return OnwerDevice.Model?.ToString();
            }
        }

        public override List<Settings.ISetting> GetSettings
        {
            get
            {
                return OnwerDevice.GetSettings;
            }
        }

        public override List<ISetting> DetailSettings
        {
            get
            {
                return OnwerDevice.DetailSettings;
            }
        }

        public override List<ISetting> TemperatureSettings
        {
            get;
            protected set;
        }

        public DummyTool(IDevice device) : base(device)
        {
            IsEnabledRequesterChanged = false;
            IsSelected = true;
            // Copies the device model text into this tool's Model setting.
            Model.Value = Name;
        }

        protected override void CreateSettings()
        {
        }

        public override void InitializeSettings()
        {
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
            // Returns null rather than an empty list, so callers must handle null.
            return null;
        }

        public async override Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            await TaskEx.Delay(0);
            return null;
        }

        protected override void RequseterChanged()
        {
        }
    }
}
