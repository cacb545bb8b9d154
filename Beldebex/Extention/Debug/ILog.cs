using System;
namespace Extention.Debug
{
    /// <summary>
    /// 系统日志接口
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// 启动文本
        /// </summary>
        string[] StartupText { get; set; }
        /// <summary>
        /// 写状态文本
        /// </summary>
        void Write(string format, params object[] args);
        /// <summary>
        /// 异步写状态文本
        /// </summary>
        System.Threading.Tasks.Task WriteAsync(string format, params object[] args);
        /// <summary>
        /// 写状态格式为 : [Prefix] Hex
        /// </summary>
        void WriteBytes(string prefix, byte[] bytes, int length);
        /// <summary>
        /// 异步写状态格式为 : [Prefix] Hex
        /// </summary>
        System.Threading.Tasks.Task WriteBytesAsync(string prefix, byte[] bytes, int length);

        /// <summary>
        /// Raised with the sender and the text that was written.
        /// </summary>
        event Action<object, string> Wrote;
        void Close();
    }
}
