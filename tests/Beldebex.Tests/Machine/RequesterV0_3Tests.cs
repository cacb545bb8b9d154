/*
 * Runs RequesterV0_3 against a generation-0.3 station that all three tests share, and each device
 * is built expecting one tool besides the common one. The first test finds the station, refreshes,
 * writes and saves. The other two replace the tools with UpdateTools to check that two air guns
 * get separate profile nodes and that the main row holds null for tool kinds this generation does
 * not read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Tools;
using Xunit;

namespace Beldebex.Tests.Machine
{
    /// <summary>
    /// M9 for RequesterV0_3, on a generation-0.3 station with one hot-air gun.
    /// </summary>
    public class RequesterV0_3Tests : IClassFixture<V03Station>
    {
        private readonly V03Station _Station;

        public RequesterV0_3Tests(V03Station station)
        {
            _Station = station;
        }

        [Fact]
        public async Task M9_RequesterV0_3_drives_its_station()
        {
            var requester = new RequesterV0_3();
            // Find returns raw bytes, here the ASCII text 4000.
            Assert.Equal("4000", Encoding.ASCII.GetString(await requester.FindAsync(_Station.Session, 1)));
            var device = _Station.Device(requester, 1);
            await device.RefreshAsync(null);
            var air = (AirTool)device.Tools[1];
            Assert.Equal("V0.3", device.ProtocolVersion.Text);
            Assert.Equal(377, air.Temp.Value);
            Assert.Equal(60, air.AirLevel.Value);
            await air.SetTemp.WriteAsync(390);
            Assert.Equal(390, await _Station.Holding(0x22));

            // Saving writes 1 to RAM, then 2 to ROM.
            Assert.NotNull((await requester.SaveParameterAsync(device)).WriteResp);
            Assert.Equal(2, await _Station.Holding(0x50));
            // Register 0x50 is reset to 0 so the synchronous SaveParameter has to write 2 again;
            // without this, the next check would pass on the earlier value.
            await ModbusClient.WriteSingleReg06Async(_Station.Session, 1, 0x50, 0);
            Assert.NotNull(requester.SaveParameter(device).WriteResp);
            Assert.Equal(2, await _Station.Holding(0x50));
        }

        [Fact]
        public async Task Profile_nodes_of_two_air_guns_do_not_collide()
        {
            var device = _Station.Device(new RequesterV0_3(), 1);
            device.UpdateTools(new byte[] { 1, 1 });
            // Each air gun adds two nodes in order, temperature then air level, so the second gun
            // takes keys 2 and 3.
            Assert.Equal(new Dictionary<int, int> { [0] = 377, [1] = 60, [2] = 377, [3] = 60 }, await device.ReadRealtimeProfileNodesAsync());
        }

        [Fact]
        public async Task Main_row_holds_nulls_for_tools_this_generation_does_not_read()
        {
            var device = _Station.Device(new RequesterV0_3(), 1);
            device.UpdateTools(new byte[] { 1, 2, 8, 7 });
            var row = await device.ReadMainSettingAsync();
            // Codes 1, 2, 8 and 7 give an air gun, a soldering iron, a preheater and an ionizer.
            // After the address and start time, only the air gun's temperature is read, and four
            // nulls follow for the rest.
            Assert.Equal(new object[] { 377, null, null, null, null }, row.Item2.Skip(2));
        }
    }
}
