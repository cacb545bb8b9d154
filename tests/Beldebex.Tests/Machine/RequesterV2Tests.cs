/*
 * Runs RequesterV2 and Device against one generation-2 station shared by every test in the class,
 * so a value written by one test is still on the station for the next. Tests that change the unit,
 * the language or the air level set them back. M8 relies on this: it expects English labels and
 * the 350 set temperature that M4 writes last. Each device comes from the Device helper, which
 * waits until the tool types have been read and the expected tools built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Beldebex.Machine;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Tools;
using Xunit;

namespace Beldebex.Tests.Machine
{
    /// <summary>
    /// Jobs M1-M8 and M9 for RequesterV2, on a generation-2 station: a soldering iron on channel 1
    /// and a hot-air gun on channel 2.
    /// </summary>
    public class RequesterV2Tests : IClassFixture<V2Station>
    {
        private readonly V2Station _Station;

        public RequesterV2Tests(V2Station station)
        {
            _Station = station;
        }

        [Fact]
        public async Task M1_Find_reads_the_model_and_the_protocol_version()
        {
            var requester = new RequesterV2();
            var model = await requester.FindAsync(_Station.Session, 1);
            Assert.Equal("STATION-2", StringSetting.BytesToString(model));
            // The synchronous Find returns its model bytes through the out parameter, and they
            // must match what FindAsync read.
            Assert.True(requester.Find(_Station.Session, 1, out var again));
            Assert.Equal(model, again);
            Assert.Equal(2, await requester.TryReadVesionAsync(_Station.Session, 1));
        }

        [Fact]
        public void M2_A_device_binds_its_settings_and_builds_its_tools_at_their_offsets()
        {
            var requester = new RequesterV2();
            var device = _Station.Device(requester, 2);
            var solder = Assert.IsType<SolderTool>(device.Tools[1]);
            Assert.IsType<AirTool>(device.Tools[2]);
            // The device's settings hold the requester's own request objects, and Same checks that
            // they are the identical instances.
            Assert.Same(requester.ToolTypesReq, device.ToolTypes.Request);
            Assert.Same(requester.SetTempReq, solder.SetTemp.Request);

            // UpdateTools rebuilds Tools from type codes. Index 0 is the common DummyTool, then
            // one tool follows per code in order: 1 is an air gun, 2 a soldering iron, 7 an
            // ionizer, 8 a preheater and 9 a soldering machine.
            device.UpdateTools(new byte[] { 1, 2, 7, 8, 9 });
            Assert.Equal(new[] { typeof(DummyTool), typeof(AirTool), typeof(SolderTool), typeof(IonizerTool), typeof(PreheaterTool), typeof(SolderingMachineTool) },
                device.Tools.Select(t => t.GetType()));
            // The soldering iron in second place sits at offset 0x0500, while in first place its
            // set temperature is at 0x0422.
            Assert.Equal(new ushort[] { 0, 0, 0x0500, 0x0D00, 0x1200, 0x1200 }, device.Tools.Select(t => t.RegisterOffset));

            // A device with no requester yet builds its tools too.
            var bare = new Device(_Station.Session, null, 1);
            bare.UpdateTools(new byte[] { 2, 1 });
            Assert.Equal(new[] { typeof(DummyTool), typeof(SolderTool), typeof(AirTool) }, bare.Tools.Select(t => t.GetType()));
        }

        [Fact]
        public async Task M3_Refresh_reads_every_setting_raises_its_states_and_stops_when_told()
        {
            var device = _Station.Device(new RequesterV2(), 2);
            var solder = (SolderTool)device.Tools[1];
            var states = new List<RefreshState>();
            // Refreshing is static, so the handler keeps only this device's states and is removed
            // in finally so it does not outlive the test.
            EventHandler<DeviceRefreshingEventArgs> onRefreshing = (sender, e) => { if (sender == device) states.Add(e.State); };
            Device.Refreshing += onRefreshing;
            try
            {
                await device.RefreshAsync(null);
                // A full refresh raises exactly these three states, in this order.
                Assert.Equal("Start,ToolsUpdated,Done", string.Join(",", states));
                Assert.Equal("2.1.5", device.SoftwareVersion.Value);
                Assert.Equal(348, solder.Temp.Value);
                Assert.Equal(377, ((AirTool)device.Tools[2]).Temp.Value);

                states.Clear();
                // The predicate limits what the refresh reads. With only SetTemp accepted, the
                // software version keeps its earlier value, the solder's Temp is left null, and
                // Done still ends the sequence.
                await device.RefreshAsync(setting => setting == solder.SetTemp);
                Assert.Equal(RefreshState.Done, states.Last());
                Assert.Equal("2.1.5", device.SoftwareVersion.Value);
                Assert.Null(solder.Temp.Value);
            }
            finally
            {
                Device.Refreshing -= onRefreshing;
            }
        }

        [Fact]
        public async Task M4_Writes_set_values_and_unit_and_language_changes_follow()
        {
            var device = _Station.Device(new RequesterV2(), 2);
            var solder = (SolderTool)device.Tools[1];
            RequesetDoneEventArgs done = null;
            // RequestDone hands over each request's result, which the checks after the first write
            // read.
            solder.SetTemp.RequestDone += (sender, e) => done = e;

            // A non-null WriteResp means the station answered the write.
            Assert.NotNull((await solder.SetTemp.WriteAsync(360)).WriteResp);
            Assert.True(done.IsSet);
            Assert.Equal(360, done.Value);
            Assert.Equal(360, await _Station.Holding(0x0422));
            // WriteAsync also takes a setting, an array of settings or an object array, and writes
            // the value they carry. Each form is checked by reading back register 0x0422 or the
            // setting's Value.
            await solder.SetTemp.WriteAsync(new Setting(solder, DeviceLangs.SetTemp) { Value = 370 });
            Assert.Equal(370, await _Station.Holding(0x0422));
            await solder.SetTemp.WriteAsync(new ISetting[] { new Setting(solder, DeviceLangs.SetTemp) { Value = 380 } });
            Assert.Equal(380, solder.SetTemp.Value);
            await solder.SetTemp.WriteAsync(new object[] { 350 });
            Assert.Equal(350, await _Station.Holding(0x0422));

            // A unit change re-reads the temperatures.
            solder.Temp.Value = null;
            await device.Unit.WriteAsync(1);
            // The loop waits up to 300 × 10 ms, about 3 s, because the re-read after a unit write
            // may finish after WriteAsync returns; Temp was cleared so the loop can see it arrive.
            for (int i = 0; i < 300 && solder.Temp.Value == null; i++)
                await Task.Delay(10);
            Assert.Equal(348, solder.Temp.Value);
            // Unit 0 is restored for the other tests on the shared station.
            await device.Unit.WriteAsync(0);

            // A language change relabels.
            var changed = new List<string>();
            ((INotifyPropertyChanged)solder.SetTemp).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // Language 0 switches the label to the Chinese text and raises PropertyChanged for
            // Name.
            await device.Language.WriteAsync(0);
            Assert.Contains(nameof(ISetting.Name), changed);
            Assert.Equal("设定温度", solder.SetTemp.Name);
            // Language 1 restores English, which M8 expects.
            await device.Language.WriteAsync(1);
            Assert.Equal("Set temp", solder.SetTemp.Name);
        }

        [Fact]
        public async Task M5_Device_commands_switch_save_and_return_to_factory()
        {
            var requester = new RequesterV2();
            var device = _Station.Device(requester, 2);
            // Switch writes register 0x10 (false 0, true 1), saving leaves 1 in 0x1F, and
            // returning to factory leaves 0xFF00 in 0x01. Both the async and synchronous forms are
            // checked.
            Assert.NotNull((await requester.SwitchAsync(device, false)).WriteResp);
            Assert.Equal(0, await _Station.Holding(0x10));
            Assert.NotNull(requester.Switch(device, true).WriteResp);
            Assert.Equal(1, await _Station.Holding(0x10));
            Assert.NotNull((await requester.SaveParameterAsync(device)).WriteResp);
            Assert.NotNull(requester.SaveParameter(device).WriteResp);
            Assert.Equal(1, await _Station.Holding(0x1F));
            Assert.NotNull((await requester.ReturnToFactoryAsync(device)).WriteResp);
            Assert.NotNull(requester.ReturnToFactory(device).WriteResp);
            Assert.Equal(0xFF00, await _Station.Holding(0x01));
        }

        [Fact]
        public async Task M6_The_main_screen_row_has_the_address_time_and_tool_temperatures()
        {
            var device = _Station.Device(new RequesterV2(), 2);
            // The row keys are the address, the start time and one temperature per tool, numbered
            // by its place.
            Assert.Equal(new[] { "address", "start_time", "tool1_temp", "tool2_temp" }, device.GetMainSettingStructre().Keys);
            var row = await device.ReadMainSettingAsync();
            Assert.True(row.Item1);
            // Item1 reports success, and the first value is the address 1 that the Device helper
            // gives every device.
            Assert.Equal(1, row.Item2[0]);
            Assert.IsType<DateTime>(row.Item2[1]);
            Assert.Equal(new object[] { 348, 377 }, row.Item2.Skip(2));
        }

        [Fact]
        public async Task M7_Realtime_profile_nodes_are_the_tool_temperatures()
        {
            var device = _Station.Device(new RequesterV2(), 2);
            // Node keys count from 0 in tool order, so tool 1 is node 0 and tool 2 is node 1, each
            // holding its temperature.
            Assert.Equal(new Dictionary<int, int> { [0] = 348, [1] = 377 }, await device.ReadRealtimeProfileNodesAsync());
        }

        [Fact]
        public async Task M8_Setting_texts_follow_language_labels_and_units()
        {
            var device = _Station.Device(new RequesterV2(), 2);
            await device.RefreshAsync(null);
            var solder = (SolderTool)device.Tools[1];
            Assert.Equal("Set temp", solder.SetTemp.Name);
            Assert.Equal("SetTemp", solder.SetTemp.NameLanguageKey);
            var air = (AirTool)device.Tools[2];
            Assert.Equal(new[] { "PresetTemp2", "PresetWorkingTime2", "PresetAir3" },
                new[] { air.QuickTemp2, air.QuickWorkTime2, air.QuickAirLevel3 }.Select(s => s.NameLanguageKey));
            Assert.Equal("English", device.Language.Text);
            // Text joins the value and the unit symbol, so 350 and ℃ give 350℃.
            Assert.Equal("350℃", solder.SetTemp.Text);
            Assert.Equal("℃", solder.SetTemp.Unit.LanguageKey);
            Assert.Equal("Minute", solder.StandbyOnDelay.Unit.LanguageKey);
            Assert.Equal("Normal", solder.WorkState.Text);
            Assert.Equal("None", solder.Error.Text);
            Assert.Equal("IRON-1", solder.Model.Text);
            Assert.Equal("Solder,Air", device.ToolTypes.Text);
            Assert.Equal("V2", device.ProtocolVersion.Text);

            // With the single code 7, an ionizer takes place 1 in place of the soldering iron and
            // air gun.
            device.UpdateTools(new byte[] { 7 });
            var ionizer = (IonizerTool)device.Tools[1];
            await ionizer.TotalWorkTime.ReadAsync();
            // The text shows the full 65538, above the 16-bit limit, followed by the Min unit.
            Assert.Equal("65538Min", ionizer.TotalWorkTime.Text);
        }

        [Fact]
        public async Task M10_A_register_offset_is_added_to_the_register()
        {
            // The register is made at 0x0021, and passing offset 1 makes both the write and the
            // read use 0x0022.
            var register = new ModbusRegisterEx("Set temp", 0x0021);
            Assert.NotNull((await register.WriteAsync(_Station.Session, 1, 390, (ushort)1)).WriteResp);
            Assert.Equal(390, await _Station.Holding(0x0022));
            Assert.Equal(390, (await register.ReadAsync(_Station.Session, 1, (ushort)1)).ReadResp.U16Data);
            // This last write leaves 380 in 0x0022.
            await register.WriteAsync(_Station.Session, 1, 380, (ushort)1);
        }

        [Fact]
        public async Task M9_RequesterV2_drives_its_station()
        {
            var requester = new RequesterV2();
            Assert.NotNull(await requester.FindAsync(_Station.Session, 1));
            var device = _Station.Device(requester, 2);
            await device.RefreshAsync(null);
            var air = (AirTool)device.Tools[2];
            Assert.Equal("AIR-1", air.Model.Value);
            Assert.Equal(60, air.SetAirLevel.Value);
            // The 70 is checked in register 0x23, then 60 is written back for the other tests.
            await air.SetAirLevel.WriteAsync(70);
            Assert.Equal(70, await _Station.Holding(0x23));
            await air.SetAirLevel.WriteAsync(60);
        }
    }
}
