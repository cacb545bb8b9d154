using Beldebex.Communication.Sessions;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Tools;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Beldebex.Machine
{
    public interface IDevice : IRead
    {
        ISession Session { get; }
        bool IsSelected { get; set; }
        string Name { get; set; }
        event EventHandler<EventArgs> Selected;
        //--------------Settings--------------
        ISetting Model { get; }
        ISetting SoftwareVersion { get; }
        ISetting Language { get; }
        ISetting Unit { get; set; }
        ISetting Address { get; }
        ISetting UiPage { get; }
        ISetting SoundState { get; }
        ISetting SwitchAll { get; }
        ISetting ToolTypes { get; }
        ISetting ProtocolVersion { get; }
        int ParamLockMaxLevel { get; set; }
        List<ITool> Tools { get; }
        List<ISetting> GetSettings { get; }
        List<ISetting> DetailSettings { get; }

        IRequester Requester { get; set; }
        ITool CommonTool { get; }
        void InitializeSettings();


        Task RefreshAsync(Func<ISetting, bool> isStopFunc);
        void UpdateTools(byte[] types= null);
    }
    public enum RefreshState
    {
        Start = 0,
        ToolsUpdated,
        Done
    }

    /// <summary>
    /// Unknow and Common share the value 0, so they compare equal and ToString may return either
    /// name. Both cannot appear as case labels in one switch.
    /// </summary>
    public enum ToolType
    {
        Unknow = 0,
        Common = 0,
        Air = 1,
        Solder = 2,
        SmokePurifier = 3,
        Thermometer = 4,
        TinGun = 5,
        HotStripper = 6,
        Ionizer = 7,
        Preheater = 8,
        SingleAxisSolderingMachine = 9,
        Count = 10,
        Any = 11
    }

    /// <summary>
    /// Register base for each tool type. These numbers differ from ToolType, e.g. Air is 1 there
    /// but 0x100 here, and Preheater follows SingleAxisSolderingMachine, so one cannot be computed
    /// from the other. Beldebex.Machine.Requesters declares its own RegisterOffset with the same
    /// values, and the two are distinct types.
    /// </summary>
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
}
