namespace Beldebex.Extention.Crcs
{
    /// <summary>
    /// CRC-16/CCITT (KERMIT): polynomial 0x1021, reflected, initial value and XOR-out 0.
    /// </summary>
    public class CRC16_CCITT : System.Data.HashFunction.CRC
    {
        public CRC16_CCITT()
            : base(new System.Data.HashFunction.CRC.Setting(16, 0x1021, 0x0000, true, true, 0x0000))
        {
        }
    }

    /// <summary>
    /// CRC-16/IBM (ARC): polynomial 0x8005, reflected, initial value and XOR-out 0.
    /// </summary>
    public class CRC16_IBM : System.Data.HashFunction.CRC
    {
        public CRC16_IBM()
            : base(new System.Data.HashFunction.CRC.Setting(16, 0x8005, 0x0000, true, true, 0x0000))
        {
        }
    }
}
