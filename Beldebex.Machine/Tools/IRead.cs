/*
 * Declares the main-screen read that IDevice and ITool both extend. It offers a name-to-Type
 * layout, plus an async read that returns a validity flag with the values; its optional
 * cancellation token defaults to null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Beldebex.Machine.Tools
{
    public interface IRead
    {
        /// <summary>
        /// 主界面信息结构类型
        /// </summary>
        /// <returns></returns>
        Dictionary<string, Type> GetMainSettingStructre();

        /// <summary>
        /// 读主界面设置Data[0]为此设备有效性，第二值为响应的数据
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<Tuple<bool, object[]>> ReadMainSettingAsync(System.Threading.CancellationToken? cancellationToken = null);
    }
}
