/*
 * Describes one tool of a device. It gives the tool's type, index, owning device and a writable
 * ushort register offset, plus its switch, model and error settings and its grouped setting lists.
 */
using Beldebex.Machine.Settings;
using System;
using System.Collections.Generic;

namespace Beldebex.Machine.Tools
{
    public interface ITool : IRead
    {
        ToolType Type { get; }
        int Index { get; }
        ushort RegisterOffset { get; set; }
        IDevice OnwerDevice { get; }
        string Name { get; }
        bool IsSelected { get; set; }
        ISetting Switch { get; }
        ISetting Model { get; }
        ISetting Error { get; }
        Statistics Statistics { get; }
        List<ISetting> GetSettings { get; }
        List<ISetting> DetailSettings { get; }
        List<ISetting> TemperatureSettings { get; }
        void InitializeSettings();
    }
}
