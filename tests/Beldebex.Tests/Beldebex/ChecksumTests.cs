/*
 * Checks the byte checksums and two CRC-16 presets against fixed results for the ASCII text
 * 123456789.
 */
using System.Text;
using Beldebex.Extention.Crcs;
using Xunit;

namespace Beldebex.Tests.Beldebex
{
    public class ChecksumTests
    {
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void CheckSums_sum_complement_and_xor_the_bytes()
        {
            // The bytes 0x31 to 0x39 sum to 477 = 0x1DD, leaving 0xDD; 0x100 - 0xDD = 0x23; XORing
            // all nine gives 0x31.
            Assert.Equal(new byte[] { 0xDD }, new CheckSum8().ComputeHash(Check));
            Assert.Equal(new byte[] { 0x23 }, new CheckSum8N_LRC().ComputeHash(Check));
            Assert.Equal(new byte[] { 0x31 }, new CheckSum8_BBC().ComputeHash(Check));
        }

        [Fact]
        public void Crc16_presets_give_their_check_values_least_significant_byte_first()
        {
            // The check value 0x2189 comes back as 0x89, then 0x21.
            Assert.Equal(new byte[] { 0x89, 0x21 }, new CRC16_CCITT().ComputeHash(Check));
            Assert.Equal(new byte[] { 0x3D, 0xBB }, new CRC16_IBM().ComputeHash(Check));
        }
    }
}
