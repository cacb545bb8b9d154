using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Runtime.CompilerServices;
using Beldebex.Language;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Devices;
using System.Threading;

namespace Beldebex.Machine.Tools
{
    /// <summary>
    /// Hot-air gun tool. On version "1" firmware, temperature, air level and work time arrive
    /// packed together in one reply.
    /// </summary>
    public class AirTool
            : ToolBase
    {
        public override ToolType Type
        {
            get
            {
                return ToolType.Air;
            }
        }

        public override ushort RegisterOffset
        {
            get
            {
                return 0;
            }
        }

        public ISetting Temp { get; private set; }

        public ISetting AirLevel { get; private set; }

        public ISetting WorkTime { get; private set; }

        public ISetting SetTemp { get; private set; }

        public ISetting SetAirLevel { get; private set; }

        public ISetting SetWorkTime { get; private set; }

        public ISetting SuctionPenSwitch { get; private set; }

        public ISetting QuickTemp1 { get; private set; }

        public ISetting QuickAirLevel1 { get; private set; }

        public ISetting QuickWorkTime1 { get; private set; }

        public ISetting QuickTemp2 { get; private set; }

        public ISetting QuickAirLevel2 { get; private set; }

        public ISetting QuickWorkTime2 { get; private set; }

        public ISetting QuickTemp3 { get; private set; }

        public ISetting QuickAirLevel3 { get; private set; }

        public ISetting QuickWorkTime3 { get; private set; }

        public ISetting CompensateTemp { get; private set; }

        public ISetting ParameterLock { get; private set; }

        public ISetting StandbyTemp { get; private set; }

        public ISetting StandbyOnDelay { get; private set; }

        public ISetting SleepOnDelay { get; private set; }

        public ISetting AlarmTemp { get; private set; }

        public ISetting WorkProfileId { get; private set; }

        public ISetting ProfileParam { get; private set; }

        public ISetting WorkState { get; private set; }

        public ISetting[] RealtimeData = new ISetting[3];

        /// <summary>
        /// Each triple is ordered temperature, air level, work time, which is the order the packed
        /// words are unpacked in.
        /// </summary>
        public ISetting[][] Quicks = new ISetting[3][];

        public AirTool(IDevice device)
            : base(device)
        {
            // These two are left out of everything that walks GetSettings, including the zero-fill
            // in InitializeSettings.
            this.GetSettings.Remove(this.WorkProfileId);
            this.GetSettings.Remove(this.ProfileParam);
            this.RealtimeData = new[] { Temp, AirLevel, WorkTime };
            this.Quicks[0] = new[] { QuickTemp1, QuickAirLevel1, QuickWorkTime1 };
            this.Quicks[1] = new[] { QuickTemp2, QuickAirLevel2, QuickWorkTime2 };
            this.Quicks[2] = new[] { QuickTemp3, QuickAirLevel3, QuickWorkTime3 };
            // The override can run before Quicks is filled, and its null guard then skips it, so
            // it is applied once here after the triples exist.
            this.OnRequseterChanged();
        }

        protected override void CreateSettings()
        {
            Temp = new TemperatureSetting(this, DeviceLangs.Temp);
            AirLevel = new Setting(this, DeviceLangs.AirLevel);
            WorkTime = new Setting(this, DeviceLangs.WorkTime, Unit.Second);
            SetTemp = new TemperatureSetting(this, DeviceLangs.SetTemp);
            SetAirLevel = new Setting(this, DeviceLangs.SetAirLevel, Unit.Percent);
            SetWorkTime = new Setting(this, DeviceLangs.SetWorkTime, Unit.Second);
            Switch = new SwitchSetting(this, DeviceLangs.Air);
            SuctionPenSwitch = new SwitchSetting(this, DeviceLangs.SuctionPen);
            QuickTemp1 = new TemperatureSetting(this, DeviceLangs.QuickTemp1);
            QuickAirLevel1 = new Setting(this, DeviceLangs.QuickAirLevel1, Unit.Percent);
            QuickWorkTime1 = new Setting(this, DeviceLangs.QuickWorkTime1, Unit.Second);
            QuickTemp2 = new TemperatureSetting(this, DeviceLangs.QuickTemp1);
            QuickAirLevel2 = new Setting(this, DeviceLangs.QuickAirLevel2, Unit.Percent);
            QuickWorkTime2 = new Setting(this, DeviceLangs.QuickWorkTime3, Unit.Second);
            QuickTemp3 = new TemperatureSetting(this, DeviceLangs.QuickTemp3);
            QuickAirLevel3 = new Setting(this, DeviceLangs.QuickAirLevel2, Unit.Percent);
            QuickWorkTime3 = new Setting(this, DeviceLangs.QuickWorkTime3, Unit.Second);
            CompensateTemp = new TemperatureSetting(this, DeviceLangs.CompensateTemp);
            // ParameterLockValue must have at least two entries, because the default is its second
            // one.
            ParameterLock = new Setting(this, DeviceLangs.ParameterLock, DeviceLangs.ParameterLockValue, DeviceLangs.ParameterLockValue.ElementAt(1).Value);
            WorkProfileId = new Setting(this, DeviceLangs.WorkProfileId) { ShowInDetail = false };
            ProfileParam = new BytesSetting(this, DeviceLangs.ProfileParamter, null) { ShowInDetail = false };
            Error = new Setting(this, DeviceLangs.Error, DeviceLangs.Old8102ErrorValue, DeviceLangs.None);
        }

        public override void InitializeSettings()
        {
            this.SetTemp.Value = (Int32)350;
            this.SetAirLevel.Value = (Int32)50;
            this.SetWorkTime.Value = (Int32)0;
            this.QuickTemp1.Value = (Int32)200;
            this.QuickAirLevel1.Value = (Int32)50;
            this.QuickWorkTime1.Value = (Int32)0;
            this.QuickTemp2.Value = (Int32)350;
            this.QuickAirLevel2.Value = (Int32)50;
            this.QuickWorkTime2.Value = (Int32)0;
            this.QuickTemp3.Value = (Int32)400;
            this.QuickAirLevel3.Value = (Int32)50;
            this.QuickWorkTime3.Value = (Int32)0;
            this.CompensateTemp.Value = (Int32)0;
            // Any setting still null gets 0, so later unboxing casts such as (int)Temp.Value do
            // not throw.
            this.GetSettings.ForEach((setting) =>
            {
                if (setting != null && setting.Value == null)
                {
                    setting.Value = (Int32)0;
                }
            });
        }

        public override List<string> GetRealtimeProfileNames()
        {
            return new List<string>
            {
                Name + "-" + LanguageManager.GetStringValueForCurrent(Temp.NameLanguageKey),
                Name + "-" + LanguageManager.GetStringValueForCurrent(AirLevel.NameLanguageKey)
            };
        }

        /// <summary>
        /// Keys are Index+0 for temperature and Index+1 for air level, in the same order as
        /// GetRealtimeProfileNames. A failed read leaves that key out.
        /// </summary>
        public async override Task<Dictionary<int, int>> ReadRealtimeProfileNodesAsync()
        {
            Dictionary<int, int> rtn = new Dictionary<int, int>();
            var ret = await Temp.ReadAsync();
            // On version "1" one Temp read also fills AirLevel through the ReadDone hook, so no
            // second request is sent.
            if (this.OnwerDevice.Requester.Version == "1")
            {
                if (ret?.ReadResp != null && Temp.Value != null)
                {
                    rtn.Add(Index + 0, (int)Temp.Value);
                    rtn.Add(Index + 1, (int)AirLevel.Value);
                }
            }
            else
            {
                if (ret?.ReadResp != null && Temp.Value != null)
                {
                    rtn.Add(Index + 0, (int)Temp.Value);
                }
                // Other firmware answers each value separately, so air level needs its own
                // request.
                ret = await AirLevel.ReadAsync();
                if (ret?.ReadResp != null && Temp.Value != null)
                {
                    rtn.Add(Index + 1, (int)AirLevel.Value);
                }
            }
            return rtn;
        }

        protected override void RequseterChanged()
        {
            base.RequseterChanged();
            this.OnRequseterChanged();
        }

        private void OnRequseterChanged()
        {
            if (this.Quicks[0] == null)
            {
                return;
            }

            // Version "1" firmware packs each triple into one register block. Its completion hooks
            // go on the triple's first setting, which is the only one actually read or written.
            if (this.OnwerDevice.Requester.Version == "1")
            {
                for (int i = 0; i < this.Quicks.Length; i++)
                {
                    // The rest of the preset is inserted right after its temperature entry,
                    // keeping the group together in the detail list.
                    int index = this.DetailSettings.IndexOf(this.Quicks[i][0]);
                    for (int j = 1; j < this.Quicks.Length; j++)
                    {
                        this.DetailSettings.Insert(index + j, this.Quicks[i][j]);
                    }
                }
                this.Temp.ReadDone = (response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.RealtimeData, response.ReadResp.Data, false);
                };
                this.Temp.WriteDone = (value, response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.RealtimeData, value, true);
                };
                this.Quicks[0][0].ReadDone = (response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.Quicks[0], response.ReadResp.Data, false);
                };
                this.Quicks[0][0].WriteDone = (value, response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.Quicks[0], value, true);
                };

                this.Quicks[1][0].ReadDone = (response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.Quicks[1], response.ReadResp.Data, false);
                };
                this.Quicks[1][0].WriteDone = (value, response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.Quicks[1], value, true);
                };

                this.Quicks[2][0].ReadDone = (response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.Quicks[2], response.ReadResp.Data, false);
                };
                this.Quicks[2][0].WriteDone = (value, response) =>
                {
                    this._UpdateTimeLevelTimeValue(this.Quicks[2], value, true);
                };
            }
            else
            {
                // This replaces the packed hooks, so switching away from version "1" stops
                // unpacking into the companion settings.
                this.Temp.UseDefaultRequsetDone(RequestFlag.All);
                this.Quicks[0][0].UseDefaultRequsetDone(RequestFlag.All);
                this.Quicks[1][0].UseDefaultRequsetDone(RequestFlag.All);
                this.Quicks[2][0].UseDefaultRequsetDone(RequestFlag.All);
            }
        }

        /// <summary>
        /// A write expects an object[] with one value per setting, in order. A read expects
        /// big-endian 16-bit words, unsigned from 0 to 65535. For example, bytes 01 5E 00 32 00 00
        /// give 350, 50 and 0. A null value or fewer than two bytes per setting throws.
        /// </summary>
        void _UpdateTimeLevelTimeValue(ISetting[] settings, Object value, bool isWrite)
        {
            if (isWrite)
            {
                object[] data = value as object[];
                for (int i = 0; i < settings.Length; i++)
                {
                    settings[i].Value = data[i];
                }
            }
            else
            {
                byte[] data = value as byte[];
                for (int i = 0; i < settings.Length; i++)
                {
                    settings[i].Value = (Int32)(data[i * 2] << 8 | data[i * 2 + 1]);
                }
            }
        }

        public override Dictionary<string, Type> GetMainSettingStructre()
        {
            return new Dictionary<string, Type>
            {
                {$"tool{Index+1}_temp", typeof(Int32) }
            };
        }

        public async override Task<Tuple<bool, object[]>> ReadMainSettingAsync(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            if ((await this.Temp.ReadAsync())?.ReadResp == null)
            {
                // On failure a one-element array holding null is still returned, so callers see
                // the same shape either way.
                return new Tuple<bool, object[]>(false, new object[1]);
            }
            return new Tuple<bool, object[]>(true, new object[]
            {
                this.Temp.Value
            });
        }
    }
}
