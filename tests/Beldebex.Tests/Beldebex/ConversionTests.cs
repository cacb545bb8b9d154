/*
 * Checks the byte and string conversion helpers: byte order, hex formatting, integer parsing and
 * hex-text-to-bytes parsing.
 */
using System;
using Beldebex.Extention.Classes;
using Xunit;

namespace Beldebex.Tests.Beldebex
{
    public class ConversionTests
    {
        [Fact]
        public void BitConverterEx_reads_both_byte_orders_and_formats_hex()
        {
            var bytes = new byte[] { 0x12, 0x34, 0x56, 0x78 };
            // Without the flag the first byte is the low one, so 0x12, 0x34 reads as 0x3412; with
            // true it reads big-endian as 0x1234.
            Assert.Equal(0x3412, BitConverterEx.ToUInt16(bytes, 0));
            Assert.Equal(0x1234, BitConverterEx.ToUInt16(bytes, 0, true));
            Assert.Equal(0x78563412u, BitConverterEx.ToUInt32(bytes, 0));
            Assert.Equal(0x12345678u, BitConverterEx.ToUInt32(bytes, 0, true));
            // From index 1 to the end, as upper-case hex pairs separated by single spaces.
            Assert.Equal("34 56 78", BitConverterEx.ToString(bytes, 1));
            Assert.Equal("34 56", BitConverterEx.ToString(bytes, 1, 2));
            Assert.Equal(string.Empty, BitConverterEx.ToString(null));
        }

        [Fact]
        public void toInt32_takes_decimal_and_hex_and_refuses_the_rest()
        {
            Assert.Equal(-42, " -42 ".toInt32());
            // Hex text is read as a 32-bit pattern, so all ones give -1 instead of failing as too
            // large.
            Assert.Equal(-1, "0xFFFFFFFF".toInt32());
            Assert.Throws<FormatException>(() => "12a".toInt32());

            Assert.True("0x1A".toInt32(out int hex));
            Assert.Equal(26, hex);
            Assert.False("".toInt32(out _));
            // Ten decimal digits exceed Int32.MaxValue, so parsing fails.
            Assert.False("9999999999".toInt32(out _));

            Assert.True("ff".toInt32(16, out int based));
            Assert.Equal(255, based);
            Assert.False("ff".toInt32(10, out _));
        }

        [Fact]
        public void TryToBytes_skips_separators_and_keeps_an_odd_digit()
        {
            // Separators are skipped even inside a pair, so C-D makes 0xCD, and the lone trailing
            // 3 becomes 0x03.
            Assert.True("01 ab,C-D\r\n3".TryToBytes(out var bytes));
            Assert.Equal(new byte[] { 0x01, 0xAB, 0xCD, 0x03 }, bytes);
            Assert.False("01 zz".TryToBytes(out _));
            Assert.False("".TryToBytes(out _));
            // Each int keeps only its low 8 bits: 256 gives 0 and -1 gives 255.
            Assert.Equal(new byte[] { 1, 0, 255 }, new[] { 1, 256, -1 }.ToByteArray());
        }

        [Fact]
        public void SequenceEqual_treats_two_nulls_as_equal()
        {
            // Two nulls count as equal, but null and an empty array do not.
            Assert.True(EnumerableEx.SequenceEqual<byte>(null, null));
            Assert.False(EnumerableEx.SequenceEqual(new byte[0], null));
            Assert.True(EnumerableEx.SequenceEqual(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
            Assert.False(EnumerableEx.SequenceEqual(new byte[] { 1, 2 }, new byte[] { 2, 1 }));
        }
    }
}
