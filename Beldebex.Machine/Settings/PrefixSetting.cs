/*
 * Formats a setting's value with a text prefix, picked from a per-language array by the owning
 * device's language index.
 */
using Beldebex.Machine.Tools;
using System.Linq;

namespace Beldebex.Machine.Settings
{
    public class PrefixSetting : Setting
    {
        private string[] _PrefixLangs;

        public PrefixSetting(ITool tool, string[] names, string[] prefixLangs) : 
            base(tool, names, null)
        {
            _PrefixLangs = prefixLangs;
        }

        public override string ToString()
        {
            if (Value == null)
                return NullValueString;

            var index = GetIntOrDefault(OnwerTool.OnwerDevice.Language);
            // An index past the end falls back to the first prefix. An empty array gives null, so
            // the value is printed alone.
            var prefix = index < _PrefixLangs.Length ? _PrefixLangs[index] : _PrefixLangs.FirstOrDefault();

            return Value != null ? $"{prefix}{Value}" : NullValueString;
        }

        public static readonly string[] VersionLangs = new string[] { "V" };
    }
}
