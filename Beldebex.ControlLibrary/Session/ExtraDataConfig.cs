/*
 * Holds which check or encoding type is chosen for extra data, plus one parameter object for each
 * kind of type. Types is an ordered list of display names, each paired with a checksum or CRC
 * object, except the last three (MD5, hexadecimal, string), which are paired with null.
 * GetParamterIndex maps a position in Types to a slot in Parameters. Update records the chosen
 * position and stores the given parameter in that slot, so all checksum and CRC entries share slot
 * 0.
 */
using System;
using System.Data.HashFunction;
namespace Beldebex.ControlLibrary.Session
{
  public  class ExtraDataConfig
    {
        /// <summary>
        /// Position of the chosen entry in Types; in this class only Update sets it, together with
        /// the matching parameter slot.
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Order matters: GetParamterIndex counts the last three entries from the end, so new
        /// checksum or CRC entries must go before "MD5" or the mapping shifts. With the 36 entries
        /// shown, MD5 sits at 33.
        /// </summary>
        public Tuple<string,object>[] Types { get; } = new Tuple<string, object>[] {
      new Tuple<String,Object>("CHECKSUM-8", new Extention.Crcs.CheckSum8()) ,
      new Tuple<String,Object>("CHECKSUM-8N/LRC", new Extention.Crcs.CheckSum8N_LRC()),
      new Tuple<String,Object>("XOR-8/BCC",new Extention.Crcs.CheckSum8_BBC()),
      new Tuple<String,Object>("CRC-4/ITU", new CRCStandards.CRC4_ITU()),
      new Tuple<String,Object>("CRC-5/ITU", new CRCStandards.CRC5_ITU()),
      new Tuple<String,Object>("CRC-5/EPC",new CRCStandards.CRC5_EPC()),
      new Tuple<String,Object>("CRC-5/USB",new CRCStandards.CRC5_USB()),
      new Tuple<String,Object>("CRC-6/ITU",new CRCStandards.CRC6_ITU()),
      new Tuple<String,Object>("CRC-6/CDMA2000A",new CRCStandards.CRC6_CDMA2000A()),
      new Tuple<String,Object>("CRC-6/CDMA2000B",new CRCStandards.CRC6_CDMA2000B()),
      new Tuple<String,Object>("CRC-6/DARC",new CRCStandards.CRC6_DARC()),
      new Tuple<String,Object>("CRC-7",new CRCStandards.CRC7()),
      new Tuple<String,Object>("CRC-7/ROHC",new CRCStandards.CRC7_ROHC()),
      new Tuple<String,Object>("CRC-8",new CRCStandards.CRC8()),
      new Tuple<String,Object>("CRC-8/ITU",new CRCStandards.CRC8_ITU()),
      new Tuple<String,Object>("CRC-8/ROHC",new CRCStandards.CRC8_ROHC()),
      new Tuple<String,Object>("CRC-8/MAXIM",new CRCStandards.CRC8_MAXIM()),
      new Tuple<String,Object>("CRC-8/WCDMA",new CRCStandards.CRC8_WCDMA()),
      new Tuple<String,Object>("CRC-8/CDMA2000",new CRCStandards.CRC8_CDMA2000()),
      new Tuple<String,Object>("CRC-16/CCITT",new Extention.Crcs.CRC16_CCITT()),
       new Tuple<String,Object>("CRC-16/CCITT-FALSE", new CRCStandards.CRC16_CCITTFALSE()),
      new Tuple<String,Object>("CRC-16/XMODEM", new CRCStandards.XMODEM()),
      new Tuple<String,Object>("CRC-16/X25", new CRCStandards.X25()),
      new Tuple<String,Object>("CRC-16/IBM", new Extention.Crcs.CRC16_IBM()),
      new Tuple<String,Object>("CRC-16/USB", new CRCStandards.CRC16_USB()),
      new Tuple<String,Object>("CRC-16/MAXIM", new CRCStandards.CRC16_MAXIM()),
      new Tuple<String,Object>("CRC-16/MODBUS", new CRCStandards.MODBUS()),
      new Tuple<String,Object>("CRC-16/DNP", new CRCStandards.CRC16_DNP()),
      new Tuple<String,Object>("CRC-32", new CRCStandards.CRC32()),
      new Tuple<String,Object>("CRC-32/BZIP2", new CRCStandards.CRC32_BZIP2()),
     new Tuple<String,Object>("CRC-32/MPEG-2", new CRCStandards.CRC32_MPEG2()),
     new Tuple<String,Object>("CRC-32/POSIX", new CRCStandards.CRC32_POSIX()),
     new Tuple<String,Object>("CRC-32/JAMCRC", new CRCStandards.JAMCRC()),
    new Tuple<String,Object>("MD5", null),
    new Tuple<String,Object>("Hexadecimal data", null),
    new Tuple<String,Object>("string", null)
    };
        /// <summary>
        /// [0]crc
        /// [1]md5
        /// [2]hex
        /// [3]string
        /// </summary>
        public object[] Parameters { get; } = new object[] 
        {
            new CrcParameter(),
            new Md5Parameter(),
            new InputParameter(),
            new InputParameter()
        };
        /// <summary>
        /// With 36 entries, type 33 gives 1, 34 gives 2 and 35 gives 3. Every other value,
        /// including negative or out-of-range ones, gives 0, the shared CRC slot.
        /// </summary>
        public int GetParamterIndex(int type) 
        { 
            if(type==Types.Length - 3)
            {
                return 1;
            }
            if (type == Types.Length - 2)
            {
                return 2;
            }
            if (type == Types.Length - 1)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// The index is worked out before storing, and type is not range-checked. For example, type
        /// 5 (CRC-5/EPC) stores parameter into Parameters[0], replacing the one object used by
        /// every checksum and CRC entry.
        /// </summary>
        public void Update(int type,object parameter)
        {
            var index = this.GetParamterIndex(type);
            this.Type = type;
            this.Parameters[index] = parameter;
        }
    }
}
