/*
 * Describes one Modbus register block: its display name, its start address (Value), how many
 * 16-bit registers it spans (Count) and its access mode. Every property setter raises change
 * notifications, and IDataErrorInfo reports an empty Name, so the object can be edited through
 * data binding. Length is the byte size derived from Count. Each DataToBytes overload sizes its
 * output buffer from Length and fills it big-endian from the front.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using System.ComponentModel;

namespace Beldebex.Machine.Requesters
{
    public class ModbusRegister : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        private string _Name = "新增功能";
        /// <summary>
        /// 寄存器值
        /// </summary>
        private ushort _Value;
        /// <summary>
        /// 请求寄存器的数量
        /// </summary>
        private ushort _Count;

        /// <summary>
        /// Rejected as empty by the IDataErrorInfo indexer below, so Name is the only validated
        /// field.
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Holds the register start address, not data read from the device.
        /// </summary>
        public ushort Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
                RaisePropertyChanged("Value");
            }
        }

        public ushort Count
        {
            get
            {
                return this._Count;
            }
            // Length is computed from Count, so this setter also raises Length for bound views.
            set
            {
                this._Count = value;
                RaisePropertyChanged("Count");
                RaisePropertyChanged("Length");
            }
        }

        /// <summary>
        /// 读取的字节数量，为Count的两倍
        /// </summary>
        [XmlIgnore]
        public int Length
        {
            // Two bytes per register: Count 3 gives Length 6.
            get
            {
                return this._Count << 1;
            }
            // Halves and truncates, so odd lengths round down: 5 gives Count 2 and Length 4.
            set
            {
                Count = (ushort)(value >> 1);
            }
        }

        public ModbusRegisterMode Mode { get; set; }

        /// <summary>
        /// True for start addresses 0 through 30, since CommonEndValue is 31.
        /// </summary>
        [XmlIgnore]
        public bool IsCommon { get { return Value < CommonEndValue; } }

        public ModbusRegister()
        {
        }

        /// <summary>
        /// Goes through the property setters, so each assignment raises its change notification.
        /// </summary>
        public ModbusRegister(string name, ushort register, ushort count = 1, ModbusRegisterMode mode = ModbusRegisterMode.ReadWrite)
        {
            Name = name;
            Value = register;
            Count = count;
            Mode = mode;
        }

        #region IDataErrorInfo Members

        [XmlIgnore]
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string for every other column and for any non-empty Name.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name" && string.IsNullOrEmpty(Name))
                    return "不能为空。";
                return string.Empty;
            }
        }

        #endregion

        #region Methods

        public static readonly ushort CommonEndValue = 31;

        /// <summary>
        /// Needs Length of at least 2, so Count at least 1, because it writes two bytes: high byte
        /// first, then low. Bytes past the second stay zero.
        /// </summary>
        public byte[] DataToBytes(ushort data)
        {
            var bytes = new byte[Length];
            bytes[0] = (byte)(data >> 8);
            bytes[1] = (byte)data;
            return bytes;
        }

        /// <summary>
        /// Reinterprets the bits, so -1 is written as 0xFF 0xFF.
        /// </summary>
        public byte[] DataToBytes(short data)
        {
            return DataToBytes((ushort)data);
        }

        public byte[] DataToBytes(int data)
        {
            // With one register only the low 16 bits are kept: 0x12345678 becomes 0x56 0x78.
            if (Length <= 2)
                return DataToBytes((ushort)data);
            // Length here is even and above 2, so at least 4 bytes are available. With Count 2,
            // 0x12345678 gives 0x12 0x34 0x56 0x78.
            var bytes = new byte[Length];
            bytes[0] = (byte)(data >> 24);
            bytes[1] = (byte)(data >> 16);
            bytes[2] = (byte)(data >> 8);
            bytes[3] = (byte)data;
            return bytes;
        }

        /// <summary>
        /// The UTF-8 bytes must fit in Length or CopyTo throws. Shorter text is padded with
        /// trailing zero bytes.
        /// </summary>
        public byte[] DataToBytes(string data)
        {
            var bytes = new byte[Length];
            Encoding.UTF8.GetBytes(data).CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>
        /// Builds the copy through the full constructor, so it has the same name, address, count
        /// and mode.
        /// </summary>
        public ModbusRegister Clone()
        {
            return new ModbusRegister(Name, Value, Count, Mode);
        }
        #endregion
    }
}
