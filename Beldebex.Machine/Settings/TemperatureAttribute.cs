using System;

namespace Beldebex.Machine.Settings
{
    /// <summary>
    /// 温度类型
    /// </summary>
    public class TemperatureAttribute:Attribute
    {
    }
}
