/*
 * Checks how ExtraDataConfig places parameters: chosen type 26 and the last three entries of Types
 * map to slots 0 to 3. Update stores the given object in the slot for its index, and after each
 * Update the chosen type's entry names that parameter's kind.
 */
using Beldebex.ControlLibrary.Session;
using Xunit;

namespace Beldebex.Tests.ControlLibrary
{
    public class ExtraDataConfigTests
    {
        [Fact]
        public void ChosenTypeStoresItsParameterInItsOwnSlot()
        {
            var config = new ExtraDataConfig { Type = 26 };
            int n = config.Types.Length;
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { config.GetParamterIndex(26), config.GetParamterIndex(n - 3), config.GetParamterIndex(n - 2), config.GetParamterIndex(n - 1) });

            var text = new InputParameter { Text = "END" };
            config.Update(n - 1, text);
            Assert.Equal("string", config.Types[config.Type].Item1);
            Assert.Same(text, config.Parameters[3]);
            Assert.NotSame(text, config.Parameters[2]);

            var crc = new CrcParameter { CRC = (System.Data.HashFunction.CRC)config.Types[26].Item2 };
            config.Update(26, crc);
            Assert.Equal("CRC-16/MODBUS", config.Types[config.Type].Item1);
            Assert.Same(crc, config.Parameters[0]);
        }
    }
}
