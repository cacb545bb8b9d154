/*
 * Specializes Setting for particular value kinds. Each subclass changes how a reply is decoded
 * into Value (ReadDone), how values are compared (CompareValue) or how they are rendered (ToString
 * or GetString). StringSetting decodes bytes into printable ASCII. U32Setting packs the reply
 * bytes into an int big-endian. The temperature and unit variants append a unit that is chosen at
 * render time from the owning device's unit or language settings.
 */
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine.Tools;
using Beldebex.Machine.Devices;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Beldebex.Machine.Settings
{
    /// <summary>
    /// string类型的设置
    /// </summary>
    public class StringSetting : Setting
    {
        public StringSetting(ITool tool, string[] names) : base(tool, names)
        {
            // Starts with the null-value text as a real string, so it displays as --- before any
            // read.
            Value = NullValueString;
            // Replaces the default ReadDone installed by the base constructor, which would read a
            // 16-bit number instead of text.
            ReadDone = _ReadDone;
        }
        protected override bool CompareValue(object value)
        {
            // Equal text counts as unchanged, so a newly decoded string with the same text is no
            // change.
            return Equals(Value, value);
        }
        public override string ToString()
        {
            if (Value != null)
                return Value.ToString();
            return NullValueString;
        }

        private void _ReadDone(ModbusResponse response)
        {
            Value = BytesToString(response.ReadResp.Data);
        }

        /// <summary>
        /// 将字节数组转换为字符串，不显示不可以显示的字符
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string BytesToString(byte[] bytes)
        {
            // Decoding stops at the first zero byte and drops bytes outside printable ASCII
            // 32–126. For example, 0x41 0x0A 0x42 0x00 0x43 gives "AB".
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0) break;
                if (bytes[i] >= 32 && bytes[i] < 127)
                    sb.Append((char)bytes[i]);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 开关类型Setting
    /// </summary>
    public class SwitchSetting : Setting
    {
        /// <summary>
        /// Uses DeviceLangs.SwitchValue as the value table and its second value array as the
        /// fallback for unmatched values. That table therefore needs at least two entries.
        /// </summary>
        public SwitchSetting(ITool tool, string[] names) : base(tool, names, DeviceLangs.SwitchValue, DeviceLangs.SwitchValue.Values.ElementAt(1))
        {
        }
    }
    /// <summary>
    /// 温度类型的setting
    /// </summary>
    [Temperature]
    public class TemperatureSetting : Setting
    {
        public TemperatureSetting(ITool tool, string[] names) : base(tool, names)
        {
            // The unit text is computed on each request from the device's Unit setting, so a
            // change of device unit shows without rebuilding the setting.
            Unit = new Unit(UnitType.Temperature, () => 
            {
                var device = this.OnwerTool.OnwerDevice;
                if (device.Unit.Value == null)
                    return "";
                else
                    return device.Unit.ToString();
            });
        }

        public override string ToString()
        {
            // Null or negative readings display as ---. A non-null Value must be an int, or the
            // cast throws.
            if (Value == null || (int)Value < 0) return NullValueString;
            var device = this.OnwerTool.OnwerDevice;
            string unit = device.Unit.Value != null ? device.Unit.ToString() : "";
            // Formats the raw Value directly, so range tables are not consulted for temperatures.
            return string.Format("{0}{1}", Value, unit);
        }
    }

    /// <summary>
    /// 32位无符号整数值类型的设置
    /// </summary>
    public class U32Setting : Setting
    {
        public U32Setting(ITool tool, string[] names, Dictionary<int[], string[]> rangeToSetings=null) : base(tool, names, rangeToSetings)
        {
            // Packs the reply bytes big-endian into one int: 0x00 0x01 0x00 0x02 gives 65538. Four
            // bytes with the top bit set give a negative int.
            ReadDone = response =>
            {
                var bytes = response.ReadResp.Data;
                int value = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    value |= bytes[i] << ((bytes.Length - i - 1) * 8);
                }
                Value = value;
            };
        }

        protected override bool CompareValue(object value)
        {
            // Equal values of the same type, such as the int stored by the read handler, count as
            // unchanged. A uint against a stored int counts as a change.
            if (Value == null || value == null)
                return false;
            else
                return Value.Equals(value);
        }

        /// <summary>
        /// 获取对象时的字符串方法，首先判断RangeToStrings，在判断WithoutRangeStrings，都没有则直接调用ToString
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override string GetString(object value)
        {
            // Returns an empty string for null here, where the base version returns ---.
            if (value == null)
                return "";
            if (value is int)
            {
                int intValue = (int)value;
                if (RangeToStrings != null)
                {
                    try
                    {
                        foreach (var rts in RangeToStrings)
                        {
                            if (rts.Key.Length == 1)
                            {
                                // Comparing an int with a uint widens both to long, so keys are
                                // read as unsigned: key 5 matches intValue 5.
                                if (intValue == (uint)rts.Key[0])
                                    return rts.Value.LastOrDefault();
                            }
                            else if (intValue >= (uint)rts.Key[0] && intValue <= (uint)rts.Key[1])
                                return rts.Value.LastOrDefault();
                        }
                    }
                    catch
                    {
                    }
                }
                if (WithoutRangeStrings != null)
                    return WithoutRangeStrings.LastOrDefault();
                else
                    return intValue.ToString();
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// 带单位的32位无符号整数值类型的设置
    /// </summary>
    public class UnitU32Setting : U32Setting
    {
        private string[] _UintLangs;

        public UnitU32Setting(ITool tool, string[] names, string[] uintLangs) : base(tool, names)
        {
            _UintLangs = uintLangs;
        }

        public override string ToString()
        {
            if (Value == null)
                return NullValueString;
            // The language index selects the unit text, falling back to the first entry when the
            // index is past the end. With units {"min", "m"} and Value 25, language 1 shows "25m"
            // and language 5 shows "25min".
            int langIndex = GetIntOrDefault(this.OnwerTool.OnwerDevice.Language);
            string unitString = langIndex < this._UintLangs.Length ? this._UintLangs[langIndex] : this._UintLangs.FirstOrDefault();
            if (this.Value != null)
                return string.Format("{0}{1}", this.Value, unitString);
            return NullValueString;
        }
    }

    /// <summary>
    /// 带多语言单位的setting
    /// </summary>
    public class UnitSetting : Setting
    {
        private string[] _UintLangs;

        public UnitSetting(ITool tool, string[] names, string[] uintLangs) : base(tool, names)
        {
            _UintLangs = uintLangs;
        }

        public override string ToString()
        {
            if (Value == null)
                return NullValueString;
            // Uses the same language-indexed unit choice as UnitU32Setting, but the Value handling
            // comes from the base Setting, including its 16-bit signed default read.
            int langIndex = GetIntOrDefault(this.OnwerTool.OnwerDevice.Language);
            string unitString = langIndex < this._UintLangs.Length ? this._UintLangs[langIndex] : this._UintLangs.FirstOrDefault();
            if (this.Value != null)
                return string.Format("{0}{1}", this.Value, unitString);
            return NullValueString;
        }
    }
}
