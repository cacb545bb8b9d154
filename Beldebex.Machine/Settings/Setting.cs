/*
 * Models one displayable device setting: a language-dependent name, a current value and an
 * optional Modbus Request used to read or write it. ReadAsync and WriteAsync send the Request
 * through the owning tool. When the expected response part is present, they run the replaceable
 * ReadDone or WriteDone handler, which normally stores the result in Value, and then raise
 * RequestDone with the value before and after. Value text comes from GetString, which maps
 * integers through exact-match or range tables before falling back to plain number text. Static
 * helpers use reflection to gather an object's ISetting properties that are readable or carry
 * TemperatureAttribute.
 */
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Tools;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Beldebex.Machine.Settings
{
    /// <summary>
    /// 设置类，包含显示名称，显示内容、获取内容请求和回复动作第
    /// </summary>
    public class Setting : ObservableObject, ISetting, ISettingRequest
    {
        /// <summary>
        /// Shown by GetString when the value is null.
        /// </summary>
        public static readonly string NullValueString = "---";

        /// <summary>
        /// 常规设置值
        /// </summary>
        private object _Value;

        private Request _Request;

        public ITool OnwerTool { get; private set; }

        /// <summary>
        /// 多语言名称，最后一个数组元素是Key
        /// </summary>
        public string[] NameLangs { get; private set; }

        /// <summary>
        /// Chooses the entry by the integer value of the device's Language setting. A missing or
        /// null language gives index 0, and an index past the end also falls back to the first
        /// entry.
        /// </summary>
        public string Name
        {
            get
            {
                var langIndex = GetIntOrDefault(OnwerTool.OnwerDevice.Language);
                return langIndex < NameLangs.Length ? NameLangs[langIndex] : NameLangs[0];
            }
        }

        public string NameLanguageKey
        {
            get
            {
                // A single name has no separate key, so an array of zero or one entries yields "".
                if (NameLangs.Length <= 1) return "";
                else return NameLangs.LastOrDefault();
            }
        }

        public object Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // The base comparison treats only two equal ints as unchanged, so every other
                // assignment, including setting null again, raises all four notifications.
                if (CompareValue(value))
                    return;
                _Value = value;
                RaisePropertyChanged(nameof(Value));
                // ValueLanguageKey, Unit and Text all depend on Value, so bindings to them refresh
                // as well.
                RaisePropertyChanged("ValueLanguageKey");
                RaisePropertyChanged("Unit");
                RaisePropertyChanged(nameof(Text));
            }
        }

        public string ValueLanguageKey
        {
            get
            {
                return GetString(Value);
            }
            set
            {
            }
        }

        public Unit Unit { get; set; }

        public string Text
        {
            get { return ToString(); }
        }

        public bool ShowInDetail { get; set; } = true;

        public Request Request
        {
            get
            {
                return _Request;
            }
            set
            {
                _Request = value;
                RaisePropertyChanged(nameof(Request));
            }
        }

        /// <summary>
        /// 范围映射到的内容，当上一个元素是整数时，取值为等于该整数，当上一个元素是一个含两个元素的数组时，取值为在两个整数之间
        /// </summary>
        public Dictionary<int[], string[]> RangeToStrings { get; private set; }

        /// <summary>
        /// 当为所有未定义值请用该内容表示
        /// </summary>
        public string[] WithoutRangeStrings { get; private set; }

        /// <summary>
        /// 读取到回复后执行的动作
        /// </summary>
        public Action<ModbusResponse> ReadDone { get; set; }

        /// <summary>
        /// 写入后返回执行的动作
        /// </summary>
        public Action<object, ModbusResponse> WriteDone { get; set; }

        public event EventHandler<RequesetDoneEventArgs> RequestDone;

        /// <summary>
        /// 用值限定的构造函数
        /// </summary>
        /// <param name="tool">隶属工具</param>
        /// <param name="names">名称多语言包含语言类型和名称</param>
        /// <param name="rangeToStrings">范围映射到多语言名称包含语言类型和名</param>
        public Setting(ITool tool, string[] names, Dictionary<int[], string[]> rangeToStrings = null, string[] withoutRangeStrings = null)
        {
            OnwerTool = tool;
            NameLangs = names;
            RangeToStrings = rangeToStrings;
            WithoutRangeStrings = withoutRangeStrings;
            // Both constructors install the default handlers. Subclasses that assign ReadDone
            // after the base constructor replace the default.
            UseDefaultRequsetDone();
        }

        /// <summary>
        /// 用单位限定的构造函数
        /// </summary>
        /// <param name="names"></param>
        /// <param name="unit"></param>
        public Setting(ITool tool, string[] names, Unit unit)
        {
            OnwerTool = tool;
            NameLangs = names;
            Unit = unit;
            UseDefaultRequsetDone();
        }

        /// <summary>
        /// 使用默认的读取和写入动作（直接将结果赋值到这个值上）
        /// </summary>
        public void UseDefaultRequsetDone(RequestFlag flag = RequestFlag.All)
        {
            // Flag bits are tested separately, so Read alone leaves WriteDone untouched.
            if ((flag & RequestFlag.Read) != 0) ReadDone = DefaultReadDone;
            if ((flag & RequestFlag.Write) != 0) WriteDone = DefaultWriteDone;
        }

        public void DefaultReadDone(ModbusResponse response)
        {
            // Casting through short sign-extends the 16-bit reading, so 65535 is stored as -1 and
            // 32768 as -32768.
            Value = (int)(short)response.ReadResp.U16Data;
        }

        public void DefaultWriteDone(object value, ModbusResponse response)
        {
            Value = value;
        }

        protected void RaiseRequestDoneEvent(object oldValue, object newValue, ModbusResponse response, bool isWrite)
        {
            RequestDone?.Invoke(this, new RequesetDoneEventArgs(oldValue, newValue, response, isWrite));
        }

        /// <summary>
        /// 读取完成后引发的事件
        /// </summary>
        /// <param name="response"></param>
        private void _ReadDone(ModbusResponse response)
        {
            // Captured before the handler runs so RequestDone can report the before and after
            // values. The event fires even when the handler leaves Value unchanged.
            var oldValue = Value;
            ReadDone?.Invoke(response);
            RaiseRequestDoneEvent(oldValue, Value, response, false);
        }

        /// <summary>
        /// 写入完成后引发的事件
        /// </summary>
        /// <param name="response"></param>
        private void _WirteDone(object value, ModbusResponse response)
        {
            var oldValue = Value;
            WriteDone?.Invoke(value, response);
            RaiseRequestDoneEvent(oldValue, Value, response, true);
        }

        /// <summary>
        /// 读取命令
        /// </summary>
        /// <returns></returns>
        public async Task<ModbusResponse> ReadAsync()
        {
            // With no Request nothing is sent, and callers get null rather than a response.
            if (Request == null) return null;
            var response = await Request.ReadAsync(OnwerTool);
            // The response is returned even when ReadResp is missing, but then no handler runs and
            // no event is raised.
            if (response?.ReadResp != null)
                _ReadDone(response);
            return response;
        }

        /// <summary>
        /// 写入命令
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task<ModbusResponse> WriteAsync(object value)
        {
            if (Request == null) return null;
            var response = await Request.WriteAsync(OnwerTool, value);
            // Runs the write handler only when a write reply is present. The written value, not
            // anything decoded from the reply, is what the default handler stores.
            if (response?.WriteResp != null)
                _WirteDone(value, response);
            return response;
        }

        /// <summary>
        /// 指定多个值的写入命令，数据源如果多于1，则写入的值为值数组
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public async Task<ModbusResponse> WriteAsync(params object[] values)
        {
            if (Request == null || values == null) return null;
            // A single argument is unwrapped. Two or more are passed on as the object[] itself,
            // and the default WriteDone then stores that array as Value.
            object dynamicValue = values.Length == 1 ? values[0] : values;
            var response = await Request.WriteAsync(OnwerTool, dynamicValue);
            if (response?.WriteResp != null)
                _WirteDone(dynamicValue, response);
            return response;
        }

        public async Task<ModbusResponse> WriteAsync(ISetting setting)
        {
            // A setting with a null Value is skipped and returns null, unlike the array overload,
            // which passes null values through.
            if (setting == null || setting.Value == null) return null;
            return await WriteAsync(setting.Value);
        }

        public async Task<ModbusResponse> WriteAsync(params ISetting[] settings)
        {
            if (settings == null) return null;
            var values = new object[settings.Length];
            for (int i = 0; i < settings.Length; i++)
            {
                // One null setting aborts the whole write before anything is sent.
                if (settings[i] == null) return null;
                values[i] = settings[i].Value;
            }
            return await WriteAsync(values);
        }

        public override string ToString()
        {
            return GetString(Value);
        }

        /// <summary>
        /// 用于语言变化时调用
        /// </summary>
        public void UpdateLanguage()
        {
            // Name and Text depend on the device language, which Value changes do not signal, so
            // callers must raise them after switching languages.
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Text));
        }
        /// <summary>
        /// 比较值是否相等
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual bool CompareValue(object value)
        {
            if (!(Value is int) || !(value is int))
                return false;
            else
                return (int)Value == (int)value;
        }
        /// <summary>
        /// 获取对象时的字符串方法，首先判断RangeToStrings，在判断WithoutRangeStrings，都没有则直接调用ToString
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string GetString(object value)
        {
            // Checked first so that the null text is used regardless of the range tables.
            if (value == null)
                return NullValueString;
            if (value is int)
            {
                int intValue = (int)value;
                if (RangeToStrings != null)
                {
                    // An exception while matching, such as an empty key array, is swallowed and
                    // matching moves on to the fallbacks.
                    try
                    {
                        // Returns the first match in dictionary enumeration order, so overlapping
                        // entries resolve to whichever is enumerated first. A matched entry yields
                        // the last element of its string array.
                        foreach (var rts in RangeToStrings)
                        {
                            // One-element keys match exactly. Two-element keys match the inclusive
                            // range: key {10, 20} matches 10, 15 and 20.
                            if (rts.Key.Length == 1)
                            {
                                if (intValue == rts.Key[0])
                                    return rts.Value.LastOrDefault();
                            }
                            else if (intValue >= rts.Key[0] && intValue <= rts.Key[1])
                                return rts.Value.LastOrDefault();
                        }
                    }
                    catch
                    {
                    }
                }
                // An unmatched int uses the last element of WithoutRangeStrings when it is set.
                // Otherwise it is shown as a plain number.
                if (WithoutRangeStrings != null)
                    return WithoutRangeStrings.LastOrDefault();
                else
                    return intValue.ToString();
            }
            return value.ToString();
        }

        /// <summary>
        /// 获取设置的整数值，如果不存在则返回0
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static int GetIntOrDefault(ISetting setting)
        {
            // Value must be a boxed int; any other type fails the unboxing cast.
            return setting == null || setting.Value == null ? 0 : (int)setting.Value;
        }

        /// <summary>
        /// 返回设置集合，属性类型必须为ISetting且请求可读才会被收集
        /// </summary>
        /// <param name="obj">对象</param>
        public static List<ISetting> GetGetSettings(object obj)
        {
            List<ISetting> results = new List<ISetting>();
            // Only properties declared exactly as ISetting are inspected; a property typed as
            // Setting or a subclass is not.
            foreach (var pi in obj.GetType().GetProperties())
            {
                if (pi.PropertyType == typeof(ISetting))
                {
                    var setting = (ISetting)pi.GetValue(obj, null);
                    // Null settings and settings without a readable Request are left out.
                    if(setting!=null && setting.Request?.IsReadable==true)
                    {
                        results.Add(setting);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// 返回设置集合，属性类型必须为ISetting才会被收集，设置的类型必须具有TemperatureAttribute属性
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<ISetting> GetTemperatureSettings(object obj)
        {
            List<ISetting> results = new List<ISetting>();
            foreach (var pi in obj.GetType().GetProperties())
            {
                if (pi.PropertyType == typeof(ISetting))
                {
                    var setting = (ISetting)pi.GetValue(obj, null);
                    if (setting != null)
                    {
                        // Looks the attribute up on the setting's runtime type, not on the
                        // property, so a TemperatureSetting stored in an ISetting property is
                        // collected.
                        var attr = Attribute.GetCustomAttribute(setting.GetType(), typeof(TemperatureAttribute));
                        if (attr is TemperatureAttribute)
                            results.Add(setting);
                    }
                }
            }
            return results;
        }
    }
}
