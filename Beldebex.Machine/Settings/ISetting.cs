/*
 * Declares a device or tool setting. ISettingRequest carries the Modbus read and write calls,
 * their completion callbacks and a RequestDone event. ISetting adds the owning tool, localized
 * name, value, unit, display text and the value-to-text table. ISettingEx<T> mirrors ISetting with
 * a typed Value and T[] keys, but without the language keys and Unit.
 */
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Beldebex.Machine.Settings
{
    public interface ISetting : ISettingRequest
    {
        ITool OnwerTool { get; }
        bool ShowInDetail { get; set; }//是否存在于调试详情里
        string[] NameLangs { get; }
        string Name { get; }
        string NameLanguageKey { get; }
        object Value { get; set; }
        string ValueLanguageKey { get; set; }
        Unit Unit { get; set; }
        string Text { get; }
        /// <summary>
        /// Has the same shape as the DeviceLangs value tables, whose int[] keys compare by
        /// reference, not by content.
        /// </summary>
        Dictionary<int[], string[]> RangeToStrings { get; }
        string[] WithoutRangeStrings { get; }  //无范围器件规则
        void UpdateLanguage();    
        void UseDefaultRequsetDone(RequestFlag flag = RequestFlag.All);
        void DefaultReadDone(ModbusResponse response);
        void DefaultWriteDone(object value, ModbusResponse response);
    }

    public interface ISettingEx<T> : ISettingRequest
    {
        ITool OnwerTool { get; }
        bool ShowInDetail { get; set; }//是否存在于调试详情里
        string[] NameLangs { get; }
        string Name { get; }
        T Value { get; set; }
        string Text { get; }
        Dictionary<T[], string[]> RangeToStrings { get; }
        string[] WithoutRangeStrings { get; }  //无范围器件规则
        void UpdateLanguage();
        void UseDefaultRequsetDone(RequestFlag flag = RequestFlag.All);
        void DefaultReadDone(ModbusResponse response);
        void DefaultWriteDone(object value, ModbusResponse response);
    }

    public interface ISettingRequest
    {
        Request Request { get; set; }//请求方式，用于指定各器件设备请求方式的差异
        Task<ModbusResponse> ReadAsync();
        Task<ModbusResponse> WriteAsync(object value);
        Task<ModbusResponse> WriteAsync(params object[] values);
        /// <summary>
        /// Overload resolution picks this overload for an argument typed as ISetting, even though
        /// WriteAsync(object) would also accept it. A setting passed as object goes to the object
        /// overload instead.
        /// </summary>
        Task<ModbusResponse> WriteAsync(ISetting setting);
        Task<ModbusResponse> WriteAsync(params ISetting[] settings);
        Action<ModbusResponse> ReadDone { get; set; }
        Action<object, ModbusResponse> WriteDone { get; set; }
        event EventHandler<RequesetDoneEventArgs> RequestDone;
    }

    /// <summary>
    /// All is 3, the bitwise OR of Read and Write, and is the default flag of
    /// UseDefaultRequsetDone.
    /// </summary>
    public enum RequestFlag
    {
        Read = 1,
        Write = 2,
        All = 3
    }
}
