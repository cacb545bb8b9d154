/*
 * Runs RequesterV10 against a generation-10 station that both tests share. Each channel's tool
 * sits at its own register offset, 0x2000 for channel 1 and 0x4000 for channel 2, and a tool
 * register's address is that offset plus the register number. Main-row keys are numbered by the
 * tool's place, so tools of the same kind do not clash.
 */
using System.Linq;
using System.Threading.Tasks;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Tools;
using Xunit;

namespace Beldebex.Tests.Machine
{
    /// <summary>
    /// M9 for RequesterV10, on a generation-10 station: a soldering iron on channel 1 and a
    /// preheater on channel 2.
    /// </summary>
    public class RequesterV10Tests : IClassFixture<V10Station>
    {
        private readonly V10Station _Station;

        public RequesterV10Tests(V10Station station)
        {
            _Station = station;
        }

        [Fact]
        public async Task M9_RequesterV10_drives_its_station()
        {
            var requester = new RequesterV10();
            // The model bytes are decoded with StringSetting.BytesToString.
            Assert.Equal("STATION-10", StringSetting.BytesToString(await requester.FindAsync(_Station.Session, 1)));
            Assert.Equal(10, await requester.TryReadVesionAsync(_Station.Session, 1));
            var device = _Station.Device(requester, 2);
            await device.RefreshAsync(null);
            var solder = (SolderTool)device.Tools[1];
            var preheater = (PreheaterTool)device.Tools[2];
            Assert.Equal(0x2000, solder.RegisterOffset);
            Assert.Equal(0x4000, preheater.RegisterOffset);
            Assert.Equal(329, solder.Temp.Value);
            Assert.Equal(146, preheater.ExternalTemp.Value);
            Assert.Equal(100, preheater.MaxPower.Value);
            Assert.Equal("MaxPower", preheater.MaxPower.NameLanguageKey);
            Assert.Equal("MinPower", preheater.MinPower.NameLanguageKey);

            await preheater.SetTemp.WriteAsync(160);
            // 0x4022 is the preheater's offset 0x4000 plus 0x22.
            Assert.Equal(160, await _Station.Holding(0x4022));
            // Switch writes register 0x10 with no tool offset: false leaves 0 and true leaves 1,
            // in both the async and synchronous forms.
            Assert.NotNull((await requester.SwitchAsync(device, false)).WriteResp);
            Assert.Equal(0, await _Station.Holding(0x10));
            Assert.NotNull(requester.Switch(device, true).WriteResp);
            Assert.Equal(1, await _Station.Holding(0x10));

            // A hot-air gun's profile parameters are one block of 14 registers.
            device.UpdateTools(new byte[] { 1 });
            var profile = ((AirTool)device.Tools[1]).ProfileParam;
            await profile.ReadAsync();
            // The profile value is the raw block of 14 registers at 2 bytes each, which gives 28
            // bytes.
            Assert.Equal(28, ((byte[])profile.Value).Length);
        }

        [Fact]
        public async Task Main_row_keys_stay_apart_for_two_preheaters_and_two_ionizers()
        {
            var device = _Station.Device(new RequesterV10(), 2);
            // Codes 8, 8, 7, 7 give two preheaters and two ionizers, and each ionizer adds two
            // keys, its ion balance and its error info.
            device.UpdateTools(new byte[] { 8, 8, 7, 7 });
            Assert.Equal(new[] { "address", "start_time", "tool1_temp", "tool2_temp", "tool3_ion_balance", "tool3_error_info", "tool4_ion_balance", "tool4_error_info" },
                device.GetMainSettingStructre().Keys);
            var row = await device.ReadMainSettingAsync();
            // The two preheaters return different temperatures, 329 and 148, so each one reads at
            // its own offset.
            Assert.Equal(new object[] { 329, 148 }, row.Item2.Skip(2).Take(2));
        }
    }
}
