/*
 * Declares how a device is driven over a session. It covers register address calculation, binding
 * settings to a device or tool, and probing a bus address for its model or version. It also covers
 * factory reset, switching and parameter saving, each offered both blocking and as a Task. The
 * delegates type per-tool read and write requests, both blocking and async, each returning a
 * ModbusResponse.
 */
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Communication.Sessions;
using Beldebex.Machine.Tools;
using System;
using System.Threading.Tasks;

namespace Beldebex.Machine.Requesters
{
    public delegate Task<ModbusResponse> AsyncRequsetToolRead(ITool tool);
    public delegate Task<ModbusResponse> AsyncRequsetToolWrite(ITool tool, object data);

    public interface IRequester
    {
        string Version { get; }
        /// <summary>
        /// The default ToolType.Unknow has value 0, the same as Common, so leaving the argument out
        /// passes Common.
        /// </summary>
        ushort GetRegisterOffset(int channelNo, ToolType toolType = ToolType.Unknow);
        ushort GetRegister(int channelNo, ushort registerBase, ToolType toolType = ToolType.Unknow);
        void BindSettings(IDevice device);
        void BindSettings(ITool tool);
        bool Find(ISession session, byte address, out byte[] model);
        bool TryReadVesion(ISession session, byte address, out int version);
        ModbusResponse ReturnToFactory(IDevice device);
        ModbusResponse Switch(IDevice device, bool open);
        ModbusResponse SaveParameter(IDevice device);
        Task<byte[]> FindAsync(ISession session, byte address);
        Task<int?> TryReadVesionAsync(ISession session, byte address);
        Task<ModbusResponse> ReturnToFactoryAsync(IDevice device);
        Task<ModbusResponse> SwitchAsync(IDevice device, bool open);
        Task<ModbusResponse> SaveParameterAsync(IDevice device);
    }

    public enum RegisterOffset : ushort
    {
        Common = 0x00,
        Air = 0x100,
        Solder = 0x400,
        SmokePurifier = 0x700,
        Thermometer = 0x0800,
        TinGun = 0x900,
        HotStripper = 0xa00,
        Ionizer = 0xb00,
        SingleAxisSolderingMachine = 0xe00,
        Preheater = 0xf00,
        PowerSource = 0x1000,
        Count = 0x1001,
    }

    /// <summary>
    /// ReadWrite is 3, the bitwise OR of Read and Write, so a test such as (mode &amp; Write) != 0
    /// holds for both Write and ReadWrite.
    /// </summary>
    public enum ModbusRegisterMode
    {
        Read = 1,
        Write = 2,
        ReadWrite = 3
    }

    public delegate ModbusResponse RequsetToolRead(ITool tool);
    public delegate ModbusResponse RequsetToolWrite(ITool tool, object data);
    public delegate ModbusResponse RequsetDeviceWrite(IDevice device);
}
