using System.Threading.Tasks;
using Beldebex.Communication.Protocol.Modbus;
using Beldebex.Machine.Requesters;
using Beldebex.Machine.Tools;
using Xunit;

namespace Beldebex.Tests.Machine
{
    /// <summary>
    /// M9 for RequesterOld3150, on an old ST-3150D station: coils, holding and input registers.
    /// </summary>
    public class RequesterOld3150Tests : IClassFixture<Old3150Station>
    {
        private readonly Old3150Station _Station;

        public RequesterOld3150Tests(Old3150Station station)
        {
            _Station = station;
        }

        [Fact]
        public async Task M9_RequesterOld3150_drives_its_station()
        {
            var requester = new RequesterOld3150();
            Assert.NotNull(await requester.FindAsync(_Station.Session, 1));
            var device = _Station.Device(requester, 1);

            // The tool types are fixed: nothing goes on the bus.
            var sent = 0;
            _Station.Session.DataSent += (sender, e) => sent++;
            await device.ToolTypes.ReadAsync();
            Assert.Equal(0, sent);

            await device.RefreshAsync(null);
            var solder = (SolderTool)device.Tools[1];
            Assert.Equal("12.34", device.SoftwareVersion.Value);
            Assert.Equal(1, device.SoundState.Value);
            Assert.Equal(348, solder.Temp.Value);
            Assert.Equal(0, solder.CompensateTemp.Value);
            Assert.Null(await requester.SwitchAsync(device, true));

            // Switches are coils, written with function 05.
            await device.Unit.WriteAsync(1);
            Assert.Equal(1, (await ModbusClient.ReadCoilStatus01Async(_Station.Session, 1, 1, 1)).ReadResp.U16Data);
            await device.Unit.WriteAsync(0);

            // The compensation is kept in Fahrenheit*10 on the station.
            await solder.CompensateTemp.WriteAsync(5);
            Assert.Equal(410, await _Station.Holding(40014));
            await solder.CompensateTemp.ReadAsync();
            Assert.Equal(5, solder.CompensateTemp.Value);
            Assert.NotNull((await requester.SaveParameterAsync(device)).WriteResp);
        }
    }
}
