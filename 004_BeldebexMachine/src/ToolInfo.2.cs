using System;
using Beldebex.Machine.Tools;
using Beldebex.Machine.Settings;

namespace Beldebex.Machine
{
    public class ToolInfo
    {
        public string[] NameLangs { get; private set; }

        public ushort RegisterOffset { get; private set; }

        public ToolInfo(string[] langNames, ushort registerOffset)
        {
            this.NameLangs = langNames;
            this.RegisterOffset = registerOffset;
        }
        /// <summary>
        /// In each name array, index 0 is Chinese and 1 is English, and any other langId throws.
        /// Types numbered 10 or higher get an empty name. Below that, the enum value indexes Infos
        /// directly.
        /// </summary>
        public static string GetName(ToolType type, int langId = 0)
        {
            if ((int)type >= 10)
                return "";
            else
                return Infos[(ushort)type].NameLangs[langId];
        }

        public static string GetName(ITool tool)
        {
            return GetName(tool.Type, Settings.Setting.GetIntOrDefault(tool.OnwerDevice.Language));
        }

        /// <summary>
        /// Entry order must follow ToolType numbering, because GetName indexes this array by the
        /// enum value. Entry 0 is a blank placeholder.
        /// </summary>
        public static readonly ToolInfo[] Infos = {
            new ToolInfo(new[] { "", ""}, 0),
            new ToolInfo(new[] { "风枪", "Air" }, 0x100),
            new ToolInfo(new[] { "烙铁", "Solder" }, 0x400),
            new ToolInfo(new[] { "禁烟仪", "Smoke purifier" }, 0x700),
            new ToolInfo(new[] { "测温仪", "Thermometer" }, 0x800),
            new ToolInfo(new[] { "吸锡枪", "Tin gun" }, 0x900),
            new ToolInfo(new[] { "热剥钳", "Hot stripper" }, 0xa00),
            new ToolInfo(new[] { "离子风机", "Ionizer" }, 0xb00),
            new ToolInfo(new[] { "预热台", "Preheater" }, 0xf00),
            new ToolInfo(new[] { "单轴焊锡机", "Soldering machine" }, 0xe00),
        };
    }
}
