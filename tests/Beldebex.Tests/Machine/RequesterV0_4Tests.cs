using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Beldebex.Machine.Devices;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Settings;
using Beldebex.Machine.Tools;
using Xunit;

namespace Beldebex.Tests.Machine
{
    /// <summary>
    /// M9 for RequesterV0_4, on a generation-0.4 station with one hot-air gun.
    /// </summary>
    public class RequesterV0_4Tests : IClassFixture<V04Station>
    {
        private readonly V04Station _Station;

        public RequesterV0_4Tests(V04Station station)
        {
            _Station = station;
        }

        [Fact]
        public async Task M9_RequesterV0_4_drives_its_station_with_packed_blocks()
        {
            var requester = new RequesterV0_4();
            Assert.Equal("4000", Encoding.ASCII.GetString(await requester.FindAsync(_Station.Session, 1)));
            var device = _Station.Device(requester, 1);
            await device.RefreshAsync(null);
            var air = (AirTool)device.Tools[1];
            Assert.Equal("V12", device.SoftwareVersion.Value);
            Assert.Equal("V0.4", device.ProtocolVersion.Text);
            Assert.Equal(377, air.Temp.Value);
            Assert.Equal(60, air.AirLevel.Value);
            Assert.Equal(new object[] { 300, 350, 400 }, air.Quicks[0].Select(s => s.Value));
            var at = air.DetailSettings.IndexOf(air.QuickTemp2);
            Assert.Equal(new[] { air.QuickAirLevel2, air.QuickWorkTime2 }, air.DetailSettings.Skip(at + 1).Take(2));

            // A quick preset goes out as one block of three registers.
            Assert.NotNull((await air.QuickTemp1.WriteAsync(320, 50, 10)).WriteResp);
            Assert.Equal(50, air.QuickAirLevel1.Value);
            Assert.Equal(50, await _Station.Holding(39));
            await air.QuickTemp1.WriteAsync(300, 350, 400);

            // With the default handlers a block write keeps the array, and a later read replaces it.
            var preset = new Setting(air, DeviceLangs.QuickTemp1) { Request = requester.Quick1Req };
            await preset.WriteAsync(300, 350, 400);
            await preset.ReadAsync();
            Assert.Equal(300, preset.Value);

            // Saving writes 1, then 2.
            Assert.NotNull((await requester.SaveParameterAsync(device)).WriteResp);
            Assert.Equal(2, await _Station.Holding(80));
        }
    }
}
