/*
 * Three 8-bit checks exposed as CRC subclasses. Each passes the base a fixed 8-bit setting but
 * overrides ComputeHash to return one byte computed directly from the data: the sum, the two's
 * complement of the sum, or the XOR of all bytes.
 */
namespace Beldebex.Extention.Crcs
{
    /// <summary>
    /// 和校验：8位
    /// </summary>
    public class CheckSum8 : System.Data.HashFunction.CRC
    {
        public CheckSum8()
            : base(new System.Data.HashFunction.CRC.Setting(8, 0x00, 0x00, false, false, 0x00))
        {

        }
        public override byte[] ComputeHash(byte[] data)
        {
            // The sum keeps growing in 64 bits and only its low byte is returned: {0xFF, 0x02}
            // sums to 0x101 and yields 0x01.
            ulong sum = 0;
            foreach (var d in data)
            {
                sum += d;
            }
            return new byte[] { (byte)sum };
        }
    }

    /// <summary>
    /// 和校验取反：8位
    /// </summary>
    public class CheckSum8N_LRC : System.Data.HashFunction.CRC
    {
        public CheckSum8N_LRC()
            : base(new System.Data.HashFunction.CRC.Setting(8, 0x00, 0x00, false, false, 0x00))
        {
        }
        public override byte[] ComputeHash(byte[] data)
        {
            byte sum = 0;
            foreach (var d in data)
            {
                sum += d;
            }
            // Inverting and adding one negates the wrapped sum, so the data plus this byte sums to
            // zero mod 256. A sum of 3 gives 0xFD, and a sum of 0 gives 256, which the cast turns
            // into 0.
            return new byte[] { (byte)((sum ^ 255) + 1) };
        }
    }

    /// <summary>
    /// 异或校验：8位
    /// </summary>
    public class CheckSum8_BBC : System.Data.HashFunction.CRC
    {
        public CheckSum8_BBC()
            : base(new System.Data.HashFunction.CRC.Setting(8, 0x00, 0x00, false, false, 0x00))
        {
        }
        public override byte[] ComputeHash(byte[] data)
        {
            byte sum = 0;
            foreach (var d in data)
            {
                sum ^= d;
            }
            return new byte[] { sum };
        }
    }
}
