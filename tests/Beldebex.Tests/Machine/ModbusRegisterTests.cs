/*
 * Checks how a ModbusRegister turns values into bytes, copies itself and validates its name.
 */
using Beldebex.Machine.Requesters;
using Xunit;

namespace Beldebex.Tests.Machine
{
    public class ModbusRegisterTests
    {
        [Fact]
        public void M10_Register_entries_give_their_bytes_copy_themselves_and_check_the_name()
        {
            var register = new ModbusRegister("Time", 0x14, 2, ModbusRegisterMode.Read);
            // Values come out high byte first and are padded with zeros to 4 bytes, so 65538,
            // which is 0x00010002, gives 0, 1, 0, 2.
            Assert.Equal(new byte[] { 0x01, 0x2C, 0, 0 }, register.DataToBytes((ushort)300));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0, 0 }, register.DataToBytes((short)-1));
            Assert.Equal(new byte[] { 0, 1, 0, 2 }, register.DataToBytes(65538));
            Assert.Equal(new byte[] { (byte)'A', (byte)'B', 0, 0 }, register.DataToBytes("AB"));

            var copy = register.Clone();
            Assert.NotSame(register, copy);
            Assert.Equal("Time", copy.Name);
            Assert.Equal(0x14, copy.Value);
            Assert.Equal(4, copy.Length);
            Assert.True(copy.Mode == ModbusRegisterMode.Read);
            // The indexer gives an empty string while the name is valid and a message once it is
            // empty.
            Assert.Equal("", copy["Name"]);
            copy.Name = "";
            Assert.Equal("不能为空。", copy["Name"]);
        }
    }
}
