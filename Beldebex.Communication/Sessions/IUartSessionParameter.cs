using System.IO.Ports;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 定义串口会话参数。
    /// </summary>
    public interface IUartSessionParameter
    {
        /// <summary>
        /// 获取或设置串口号字符串。
        /// </summary>
        string PortName { get; set; }
        /// <summary>
        /// 获取或设置串行波特率。
        /// </summary>
        int BaudRate { get; set; }
        /// <summary>
        /// 获取或设置串行数据位长度。
        /// </summary>
        int DataBits { get; set; }
        /// <summary>
        /// 获取或设置奇偶校验检查协议。
        /// </summary>
        Parity Parity { get; set; }
        /// <summary>
        /// 获取或设置每个字节的标准停止位数。
        /// </summary>
        StopBits StopBits { get; set; }
    }
}
