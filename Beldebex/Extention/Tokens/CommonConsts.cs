/*
 * Holds shared string constants: message token names for the messenger, and file paths for saved
 * layout, send lists, send records and device info. Each MessengerToken value equals its field
 * name character for character. Senders and receivers match on that exact string, so a value can't
 * be changed on one side alone.
 */
using System.IO;
using System.Windows;

namespace Beldebex.Extention.Tokens
{
    /// <summary>
    /// The tokens are static readonly, not const, so other assemblies read them at run time instead
    /// of copying them in at compile time.
    /// </summary>
    public class MessengerToken
    {
        public static readonly string ConfigsLoaded = "ConfigsLoaded";
        public static readonly string MainLoaded = "MainLoaded";
        public static readonly string SelectDevice = "SelectDevice";
        public static readonly string StartRefreshSelectedDevice = "StartRefreshSelectedDevice";
        public static readonly string EndRefreshSelectedDevice = "EndRefreshSelectedDevice";
        public static readonly string SelectedDeviceToolTypesChanged = "SelectedDeviceToolTypesChanged";
        public static readonly string SelectedDeviceLanguageChanged = "SelectedDeviceLanguageChanged";
        public static readonly string SelectedDeviceTempUnitChanged = "SelectedDeviceTempUnitChanged";
        public static readonly string SettingResponse = "SettingResponse";
        public static readonly string ChangeDefaultSession = "ChangeDefaultSession";
        public static readonly string GetDefaultSession = "GetDefaultSession";
        public static readonly string OnOffSession = "OnOffSession";
        public static readonly string SwitchSession = "SwitchSession";
        public static readonly string AddSession = "AddSession";
        public static readonly string RemoveSession = "RemoveSession";
        public static readonly string AppendReceviedData = "AppendReceviedData";
        public static readonly string ClearLog = "ClearLog";
        public static readonly string DeviceSyncAttributes = "DeviceSyncAttributes";
        public static readonly string DeviceSyncUnitAssAttributes = "DeviceSyncUnitAssAttributes";
        public static readonly string SelectedDeviceTempUnitUpdated = "SelectedDeviceTempUnitUpdated";
        public static readonly string FoundDevice = "FoundDevice";
        public static readonly string IsAutoReadPofile = "IsAutoReadPofile";
        public static readonly string CurrentTestFunction = "CurrentTestFunction";
        public static readonly string CurrentTestCase = "CurrentTestCase";

    }

    public class StringToken
    {
        /// <summary>
        /// Each path is fixed from the working directory at the time StringToken's static fields
        /// are set up; changing the working directory later does not move them.
        /// </summary>
        public static readonly string LayoutSerializationFileName = Path.Combine(Directory.GetCurrentDirectory(), "Layout.config");
        public static readonly string SendListSerializationFileName = Path.Combine(Directory.GetCurrentDirectory(), "SendList.config");
        public static readonly string SendRecordsSerializationFileName = Path.Combine(Directory.GetCurrentDirectory(), "SendRecords.config");
        public static readonly string DeviceInfoFileName = Path.Combine(Directory.GetCurrentDirectory(), "DeviceInfo.config");
        /// <summary>
        /// Splitter text made of a run of dashes, for separating sections of test log output.
        /// </summary>
        public static readonly string TestLogSplitter = "----------------------------------------------------------------------------------------------------";
    }
}
