/*
 * Renders an integer protocol version as text. Raw 0 and 1 map to fixed version labels, and any
 * other value prints after a "V", e.g. 2 gives "V2".
 */
using Beldebex.Machine.Tools;

namespace Beldebex.Machine.Settings
{
    public class ProtocolVersionSetting : Setting
    {
        public ProtocolVersionSetting(ITool tool, string[] names) : base(tool, names, null)
        {
        }

        public override string ToString()
        {
            if (Value == null)
                return NullValueString;

            if ((int)Value == 0)
                return "V0.3";
            else if ((int)Value == 1)
                return "V0.4";
            else
                return $"V{Value}";
        }
    }
}
