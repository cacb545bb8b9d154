// Stand-in for the CRCStandards presets of the NuGet package System.Data.HashFunction.CRC, which no
// registry here serves: the presets this project names, with the public CRC catalogue's parameters.
namespace System.Data.HashFunction
{
    /// <summary>
    /// Presets are nested CRC subclasses whose parameterless constructors pass one fixed Setting
    /// (width, polynomial, initial value, input and output reflection, final XOR) to the base, so a
    /// caller writes new CRC32() and calls ComputeHash with no parameters of its own.
    /// </summary>
    public static class CRCStandards
    {
        public class CRC4_ITU : CRC { public CRC4_ITU() : base(new Setting(4, 0x3, 0x0, true, true, 0x0)) { } }
        public class CRC5_ITU : CRC { public CRC5_ITU() : base(new Setting(5, 0x15, 0x00, true, true, 0x00)) { } }
        public class CRC5_EPC : CRC { public CRC5_EPC() : base(new Setting(5, 0x09, 0x09, false, false, 0x00)) { } }
        public class CRC5_USB : CRC { public CRC5_USB() : base(new Setting(5, 0x05, 0x1F, true, true, 0x1F)) { } }
        public class CRC6_ITU : CRC { public CRC6_ITU() : base(new Setting(6, 0x03, 0x00, true, true, 0x00)) { } }
        public class CRC6_CDMA2000A : CRC { public CRC6_CDMA2000A() : base(new Setting(6, 0x27, 0x3F, false, false, 0x00)) { } }
        public class CRC6_CDMA2000B : CRC { public CRC6_CDMA2000B() : base(new Setting(6, 0x07, 0x3F, false, false, 0x00)) { } }
        public class CRC6_DARC : CRC { public CRC6_DARC() : base(new Setting(6, 0x19, 0x00, true, true, 0x00)) { } }
        public class CRC7 : CRC { public CRC7() : base(new Setting(7, 0x09, 0x00, false, false, 0x00)) { } }
        public class CRC7_ROHC : CRC { public CRC7_ROHC() : base(new Setting(7, 0x4F, 0x7F, true, true, 0x00)) { } }
        public class CRC8 : CRC { public CRC8() : base(new Setting(8, 0x07, 0x00, false, false, 0x00)) { } }
        public class CRC8_ITU : CRC { public CRC8_ITU() : base(new Setting(8, 0x07, 0x00, false, false, 0x55)) { } }
        public class CRC8_ROHC : CRC { public CRC8_ROHC() : base(new Setting(8, 0x07, 0xFF, true, true, 0x00)) { } }
        public class CRC8_MAXIM : CRC { public CRC8_MAXIM() : base(new Setting(8, 0x31, 0x00, true, true, 0x00)) { } }
        public class CRC8_WCDMA : CRC { public CRC8_WCDMA() : base(new Setting(8, 0x9B, 0x00, true, true, 0x00)) { } }
        public class CRC8_CDMA2000 : CRC { public CRC8_CDMA2000() : base(new Setting(8, 0x9B, 0xFF, false, false, 0x00)) { } }
        public class CRC16_CCITTFALSE : CRC { public CRC16_CCITTFALSE() : base(new Setting(16, 0x1021, 0xFFFF, false, false, 0x0000)) { } }
        public class XMODEM : CRC { public XMODEM() : base(new Setting(16, 0x1021, 0x0000, false, false, 0x0000)) { } }
        public class X25 : CRC { public X25() : base(new Setting(16, 0x1021, 0xFFFF, true, true, 0xFFFF)) { } }
        public class CRC16_USB : CRC { public CRC16_USB() : base(new Setting(16, 0x8005, 0xFFFF, true, true, 0xFFFF)) { } }
        public class CRC16_MAXIM : CRC { public CRC16_MAXIM() : base(new Setting(16, 0x8005, 0x0000, true, true, 0xFFFF)) { } }
        public class MODBUS : CRC { public MODBUS() : base(new Setting(16, 0x8005, 0xFFFF, true, true, 0x0000)) { } }
        public class CRC16_DNP : CRC { public CRC16_DNP() : base(new Setting(16, 0x3D65, 0x0000, true, true, 0xFFFF)) { } }
        public class CRC32 : CRC { public CRC32() : base(new Setting(32, 0x04C11DB7, 0xFFFFFFFF, true, true, 0xFFFFFFFF)) { } }
        public class CRC32_BZIP2 : CRC { public CRC32_BZIP2() : base(new Setting(32, 0x04C11DB7, 0xFFFFFFFF, false, false, 0xFFFFFFFF)) { } }
        public class CRC32_MPEG2 : CRC { public CRC32_MPEG2() : base(new Setting(32, 0x04C11DB7, 0xFFFFFFFF, false, false, 0x00000000)) { } }
        public class CRC32_POSIX : CRC { public CRC32_POSIX() : base(new Setting(32, 0x04C11DB7, 0x00000000, false, false, 0xFFFFFFFF)) { } }
        public class JAMCRC : CRC { public JAMCRC() : base(new Setting(32, 0x04C11DB7, 0xFFFFFFFF, true, true, 0x00000000)) { } }
    }
}
