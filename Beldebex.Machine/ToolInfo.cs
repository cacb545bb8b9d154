/*
 * Static table of two-language tool names and register offsets. GetName looks an entry up by the
 * numeric ToolType value and a language column, taking the column from the owning device's
 * language setting when given a tool.
 */
using Beldebex.Machine.Settings;
using Beldebex.Machine.Tools;
using GalaSoft.MvvmLight;

namespace Beldebex.Machine
{
    public class ToolInfo
    {
        /// <summary>
        /// GetName uses the numeric ToolType value as the index into this array, so an entry's
        /// position, not its RegisterOffset, decides which type it names; entry 0 has empty names
        /// and offset 0.
        /// </summary>
        public static readonly ToolInfo[] Infos =
        {
            new ToolInfo(new string[]{"","" },0),
            new ToolInfo(new string[]{"风枪","Air" }, 0x0100),
            new ToolInfo(new string[]{"烙铁","Solder"   },0x0400),
            new ToolInfo(new string[]{"禁烟仪","Smoke purifier" }, 0x0700),
            new ToolInfo(new string[]{"测温仪","Thermometer" }, 0x0800),
            new ToolInfo(new string[]{"吸锡枪","Tin gun" }, 0x0900),
            new ToolInfo(new string[]{"热剥钳","Hot stripper" }, 0x0A00),
            new ToolInfo(new string[]{"离子风机","Ionizer" }, 0x0B00),
            new ToolInfo(new string[]{"预热台","Preheater" }, 0x0F00),
            new ToolInfo(new string[]{"单轴焊锡机","Soldering machine" }, 0x0E00),
        };

        public string[] NameLangs { get; private set; }

        public ushort RegisterOffset { get; private set; }

        public ToolInfo(string[] langNames, ushort registerOffset)
        {
            NameLangs = langNames;
            RegisterOffset = registerOffset;
        }

        public static string GetName(ToolType type, int langId = 0)
        {
            // Types whose number is at or past the array length give an empty string; langId picks
            // the column, 0 for the Chinese name and 1 for the English one, and any other value is
            // outside the two-element array.
            return (int)type >= Infos.Length ? "" : Infos[(ushort)type].NameLangs[langId];
        }
        public static string GetName(ITool tool)
        {
            // The language column comes from the owning device's Language setting, turned into an
            // int by Setting.GetIntOrDefault.
            return GetName(tool.Type, Beldebex.Machine.Settings.Setting.GetIntOrDefault(tool.OnwerDevice.Language));
        }
    }
}
