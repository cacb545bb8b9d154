/*
 * Models one connected device as a bindable object: a hidden common tool holds device-wide
 * settings, and further tools are built from the tool-type bytes the device reports. Assigning a
 * requester binds every setting to it, builds the read and detail lists, then reads the tool types
 * to create the tools. RefreshAsync clears and rereads all tool settings while raising the static
 * Refreshing event. Language and temperature-unit reads trigger text updates or temperature
 * rereads. The profile and main-setting methods merge the results of every tool except the common
 * one, in tool order.
 */
using Beldebex.Communication.Sessions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Beldebex.Machine.Tools;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Requesters;
using GalaSoft.MvvmLight;
using Beldebex.Machine.Devices;
using Beldebex.Language;
using Beldebex.Extention.Classes;

namespace Beldebex.Machine
{
    public class Device : ObservableObject, IDevice, IRead, IProfile
    {
        public ISession Session { get; private set; }

        public bool IsSelected
        {
            get => _IsSelected;
            // Selected is raised on every assignment, even when the value does not change.
            set
            {
                _IsSelected = value;
                Selected?.Invoke(this, new System.EventArgs());
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }


        public ISetting Model { get; private set; }
        public ISetting SoftwareVersion { get; private set; }
        public ISetting Language { get; private set; }
        public ISetting Unit
        {
            get; set;
        }
        public ISetting Address { get; private set; }
        public ISetting UiPage { get; private set; }
        public ISetting SoundState { get; private set; }
        public ISetting SwitchAll { get; private set; }
        public ISetting ToolTypes { get; private set; }
        public ISetting ProtocolVersion { get; private set; }
        public int ParamLockMaxLevel { get => _ParamLockMaxLevel; set { _ParamLockMaxLevel = value; RaisePropertyChanged(nameof(ParamLockMaxLevel)); } }
        public List<ITool> Tools { get; private set; }
        public List<ISetting> GetSettings { get; protected set; }
        public List<ISetting> DetailSettings { get; protected set; }
        /// <summary>
        /// A repeated assignment of the same requester returns early, so settings are not rebound.
        /// </summary>
        public IRequester Requester { get => _Requester; set
            {
                if (_Requester == value) return;

                _Requester = value;
                
                // Fire-and-forget async void call, so the setter returns before the tool types are
                // read and the tools are rebuilt.
                RequesterChangedAsync();

                RaisePropertyChanged(nameof(Requester));
            } }

        public ITool CommonTool { get; private set; }

        public event EventHandler<EventArgs> Selected;

        private bool _IsSelected;
        private int _ParamLockMaxLevel = 3;

        private string _Name;
        private IRequester _Requester;
        /// <summary>
        /// The common tool must be Tools[0]: every method that walks the tools starts at index 1 to
        /// skip it.
        /// </summary>
        public Device(ISession session, IRequester requester, byte address)
        {
            Tools = new List<ITool>();

            CommonTool = new DummyTool(this); Tools.Add(CommonTool);

            Model = new StringSetting(CommonTool, DeviceLangs.Model) { ShowInDetail = false };
            SoftwareVersion = new StringSetting(CommonTool, DeviceLangs.SoftwareVersion);
            Language = new Setting(CommonTool, DeviceLangs.Language, DeviceLangs.LanguageValue);
            Unit = new Setting(CommonTool, DeviceLangs.TempUnit, DeviceLangs.TemeratureUnit);
            Address = new Setting(CommonTool, DeviceLangs.Address) { Value = (int)address };
            UiPage = new Setting(CommonTool, DeviceLangs.UiPage, DeviceLangs.UiPageValue);
            SoundState = new Setting(CommonTool, DeviceLangs.Sound, DeviceLangs.SwitchValue);
            SwitchAll = new Setting(CommonTool, DeviceLangs.SwitchAll, DeviceLangs.SwitchValue);
            ToolTypes = new BytesSetting(CommonTool, DeviceLangs.ToolType, DeviceLangs.ToolTypeValue) { ShowInDetail = false };
            ProtocolVersion = new ProtocolVersionSetting(CommonTool, DeviceLangs.ProtocolVersion);

            Session = session;

            Language.RequestDone += OnLanguageRequestDone;
            Unit.RequestDone += OnTempUnitRequestDone;

            // Assigned last so the handlers and settings exist when RequesterChangedAsync binds
            // and reads them.
            Requester = requester;
        }


        public void InitializeSettings()
        {
            Tools.ForEach(t => t.InitializeSettings());
        }

        public async Task RefreshAsync(Func<ISetting, bool> isStopFunc)
        {
            // Address and tool types are captured before clearing, so the address can be put back
            // and a change of tools detected.
            var address = Address.Value;
            var types = (byte[])ToolTypes.Value;
            var hasError = false;

            try
            {
                Refreshing?.Invoke(this, new DeviceRefreshingEventArgs(RefreshState.Start));

                // Moves Model to the front of the device's list so that it comes first.
                GetSettings.Remove(Model);
                Tools.ForEach(t => t.GetSettings.ForEach(setting => setting.Value = null));
                GetSettings.Insert(0, Model);
                ToolTypes.Value = null;
                // Puts back the saved address in case the clearing above reset it.
                Address.Value = address;
                // Without a response the refresh stops here; the finally block still raises Done.
                if ((await ToolTypes.ReadAsync())?.ReadResp == null)
                {
                    hasError = true; return;
                }

                // Tools are rebuilt only when the reported type bytes differ from those held
                // before the refresh.
                if (!EnumerableEx.SequenceEqual(types, (byte[])ToolTypes.Value))
                    UpdateTools();

                if (hasError) return;
                Refreshing?.Invoke(this, new DeviceRefreshingEventArgs(RefreshState.ToolsUpdated));
                await Language.ReadAsync();
                // Language and unit are read first so later values get the right texts and units;
                // Unit is skipped in the loop below to avoid a second read.
                await Unit.ReadAsync();

                foreach (var tool in Tools)
                    foreach (var setting in tool.GetSettings)
                    {
                        // The caller may stop the refresh before any setting; a null function
                        // never stops it.
                        if (isStopFunc?.Invoke(setting) ?? false) return;
                        if (setting == Unit) continue;

                        await setting.ReadAsync();
                    }
            }
            catch(Exception ex) 
            {
                // Exceptions are written to the console and not rethrown, so callers see only the
                // Done event.
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                Refreshing?.Invoke(this, new DeviceRefreshingEventArgs(RefreshState.Done));
            }
        }

        public void UpdateTools(byte[] types = null)
        {
            // Drops every tool except the common one before rebuilding.
            Tools.RemoveRange(1, Tools.Count-1);
            if (types != null) ToolTypes.Value = types;
            // If the value is not a byte array, only the common tool remains.
            if (!(ToolTypes.Value is byte[])) return;
            foreach (byte type in (byte[])ToolTypes.Value)
                switch ((ToolType)type)
                {
                    // An unknown type ends the loop, so later bytes are ignored; values with no
                    // case are skipped. For example, bytes for Solder then Air give [common,
                    // SolderTool, AirTool].
                    case ToolType.Unknow: return;
                    case ToolType.Air:
                        Tools.Add(new AirTool(this));
                        break;
                    case ToolType.Solder:
                        Tools.Add(new SolderTool(this));
                        break;
                    case ToolType.SingleAxisSolderingMachine:
                        Tools.Add(new SolderingMachineTool(this));
                        break;
                    case ToolType.Ionizer:
                        Tools.Add(new IonizerTool(this));
                        break;
                    case ToolType.Preheater:
                        Tools.Add(new PreheaterTool(this));
                        break;
                }
        }

        public List<string> GetRealtimeProfileNames()
        {
            List<string> names = new List<string>();

            for (int i = 1; i < Tools.Count; i++)
                names.AddRange((Tools[i] as IProfile).GetRealtimeProfileNames());
            return names;
        }

        public async Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();

            // An air tool has two nodes (Index and Index + 1), so the keys of every tool after it
            // move up one to stay apart and in the order of GetRealtimeProfileNames.
            int shift = 0;
            for (int i = 1; i < Tools.Count; i++)
            {
                var profs = await (Tools[i] as IProfile).ReadRealtimeProfileNodesAsync();
                foreach (var prof in profs)
                    dic.Add(prof.Key + shift, prof.Value);
                if (Tools[i] is AirTool)
                    shift++;
            }
            return dic;
        }

        /// <summary>
        /// Static, so one subscription receives refresh progress from every device.
        /// </summary>
        public static event EventHandler<DeviceRefreshingEventArgs> Refreshing;

        private void OnLanguageRequestDone(object sender, RequesetDoneEventArgs e)
        {
            if (e.Value == null) return;

            // Texts are refreshed on the first language value or when the value changes, not on a
            // repeated read of the same value.
            if (e.OldValue == null || (int)e.Value != (int)e.OldValue)
            {
                Address.UpdateLanguage();

                Language.UpdateLanguage();
                Unit.UpdateLanguage();
                Tools.ForEach(t => t.GetSettings.ForEach(s => s.UpdateLanguage()));
            }
        }

        private async void OnTempUnitRequestDone(object sender, RequesetDoneEventArgs e)
        {
            // Ignored when there is no value, when the change came from a read rather than a set,
            // or when the first value is 0. For example, old null and new 0 is skipped, while old
            // null and new 1 rereads.
            if (e.Value == null || !e.IsSet || (e.OldValue == null && (int)e.Value == 0)) return;
            if (e.OldValue != null && (int)e.Value == (int)e.OldValue) return;

            // Each tool's temperature settings are reread so their values come back in the new
            // unit.
            foreach (var tool in Tools)
                foreach (var setting in tool.TemperatureSettings)
                    await setting.ReadAsync();
        }

        protected async void RequesterChangedAsync()
        {
            // Clears the requests of the previous binding before the new requester binds its own.
            if (GetSettings != null)
                foreach (var setting in GetSettings)
                    if (setting != null)
                        setting.Request = null;

            Requester.BindSettings(this);

            GetSettings = Setting.GetGetSettings(this);
            // Address and ToolTypes are kept out of the list; Language is removed only after
            // DetailSettings is built, so it stays in the details.
            GetSettings.Remove(Address);
            GetSettings.Remove(ToolTypes);
            // Only settings shown in detail whose bound request can be read appear in details,
            // with Address placed first.
            DetailSettings = GetSettings.Where(s => s.ShowInDetail && (s.Request?.IsReadable ?? false)).ToList();
            DetailSettings.Insert(0, Address);
            GetSettings.Remove(Language);

            // Tools are built only if the device answers the tool-type read.
            if ((await ToolTypes.ReadAsync())?.ReadResp != null)
                UpdateTools();
        }

        public Dictionary<string, Type> GetMainSettingStructre()
        {
            // The key order here matches the value order produced by ReadMainSettingAsync:
            // address, start time, then each tool's entries.
            var dic = new Dictionary<string, Type>
            {
                { "address",typeof(int)},
                { "start_time",typeof(DateTime)}
            };

            for (int i = 1; i < Tools.Count; i++)
                foreach (var kv in Tools[i].GetMainSettingStructre())
                    dic.Add(kv.Key, kv.Value);

            return dic;
        }
        public async Task<Tuple<bool, object[]>> ReadMainSettingAsync(CancellationToken? cancellationToken = null)
        {
            var list = new List<object>();
            list.Add(Address.Value);
            list.Add(DateTime.Now);
            int successCount = 0;

            for (int i = 1; i < Tools.Count; i++)
            {
                var result = await Tools[i].ReadMainSettingAsync(cancellationToken);
                // Values of a tool whose read failed are still appended, so positions stay aligned
                // with the structure.
                list.AddRange(result.Item2);
                if (result.Item1)
                    successCount++;
            }

            // Succeeds if at least one tool read succeeded; with no tools besides the common one
            // this returns false and null.
            if (successCount > 0)
                return new Tuple<bool, object[]>(true, list.ToArray());
            else
                return new Tuple<bool, object[]>(false, null);
        }
    }
}
