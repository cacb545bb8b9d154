// Stand-in for the CRC class of the NuGet package System.Data.HashFunction.CRC, which no registry
// here serves: only the members this project calls, computing a real CRC of any width 1-64.
namespace System.Data.HashFunction
{
    /// <summary>
    /// Parameterised CRC. ComputeHash gives the CRC least significant byte first, (Bits + 7) / 8 bytes.
    /// </summary>
    public class CRC
    {
        /// <summary>
        /// The parameters of one CRC, as in the public CRC catalogue.
        /// </summary>
        public class Setting
        {
            public int Bits { get; }
            public ulong Polynomial { get; }
            public ulong InitialValue { get; }
            public bool ReflectIn { get; }
            public bool ReflectOut { get; }
            public ulong XOrOut { get; }

            public Setting(int bits, ulong polynomial, ulong initialValue, bool reflectIn, bool reflectOut, ulong xOrOut)
            {
                if (bits < 1 || bits > 64)
                    throw new ArgumentOutOfRangeException(nameof(bits));
                Bits = bits;
                Polynomial = polynomial;
                InitialValue = initialValue;
                ReflectIn = reflectIn;
                ReflectOut = reflectOut;
                XOrOut = xOrOut;
            }
        }

        public Setting Settings { get; }

        public CRC(Setting settings)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public virtual byte[] ComputeHash(byte[] data)
        {
            int bits = Settings.Bits;
            ulong mask = bits == 64 ? ulong.MaxValue : (1UL << bits) - 1;
            ulong top = 1UL << (bits - 1);
            ulong crc = Settings.InitialValue & mask;
            foreach (byte b in data)
            {
                byte d = Settings.ReflectIn ? Reflect(b, 8) : b;
                for (int i = 7; i >= 0; i--)
                {
                    bool feedback = ((crc & top) != 0) ^ (((d >> i) & 1) != 0);
                    crc = (crc << 1) & mask;
                    if (feedback)
                        crc ^= Settings.Polynomial & mask;
                }
            }
            if (Settings.ReflectOut)
                crc = Reflect(crc, bits);
            crc = (crc ^ Settings.XOrOut) & mask;

            var hash = new byte[(bits + 7) / 8];
            for (int i = 0; i < hash.Length; i++)
                hash[i] = (byte)(crc >> (8 * i));
            return hash;
        }

        private static byte Reflect(byte value, int bits) => (byte)Reflect((ulong)value, bits);

        private static ulong Reflect(ulong value, int bits)
        {
            ulong result = 0;
            for (int i = 0; i < bits; i++)
                if ((value & (1UL << i)) != 0)
                    result |= 1UL << (bits - 1 - i);
            return result;
        }
    }
}
