/*
 * Represents a tool of unknown type that has no settings of its own: its name and its setting and
 * detail lists are read through to the owning device each time they are accessed. It marks itself
 * selected and returns null from both realtime-profile methods.
 */
using Beldebex.Language;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Tools;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Beldebex.Machine.Tools
{
    public class DummyTool : ToolBase, ITool, IRead, IProfile
    {
        public override ToolType Type => ToolType.Unknow;

        public override string Name => OnwerDevice.Model?.ToString();

        public override List<ISetting> GetSettings => OnwerDevice.GetSettings;

        public override List<ISetting> DetailSettings => OnwerDevice.DetailSettings;

        public override List<ISetting> TemperatureSettings { get;protected set; }

        public DummyTool(IDevice device) : base(device)
        {
            // The tool starts selected, and the requester-change hook is switched off; its
            // override below does nothing.
            IsEnabledRequesterChanged = false;
            IsSelected = true;
            // Copies the device's model text into Model once, at construction, while Name keeps
            // reading the device on each access.
            Model.Value = Name;
        }

        #region 设置

        protected override void CreateSettings()
        {
        }

        public override void InitializeSettings()
        {
            // GetSettings is the device's own list, so the null-to-0 fill changes the device's
            // settings.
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
            return null;
        }

        /// <summary>
        /// Completes immediately and returns null rather than a dictionary, so callers receive no
        /// profile nodes.
        /// </summary>
        public override async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            await TaskEx.Delay(0);
            return null;
        }

        #endregion

        protected override void RequseterChanged()
        {
        }
    }
}
