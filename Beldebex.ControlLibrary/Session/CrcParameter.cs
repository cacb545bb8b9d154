/*
 * Holds one CRC setup as bindable values: the width, polynomial, initial value and final XOR as
 * display strings, the two reflect flags, a byte-order flag, and the CRC object they describe.
 * Every setter stores its value and then raises PropertyChanged with the property's own name, so a
 * bound view refreshes on each assignment, even when the value is unchanged.
 */
using System.ComponentModel;
using System.Data.HashFunction;

namespace Beldebex.ControlLibrary.Session
{
    public class CrcParameter : INotifyPropertyChanged
    {

        private string _Name;
        private string _Bits;
        private string _Polynomial;
        private string _InitailValue;
        private bool _ReflectIn;
        private bool _ReflectOut;
        private string _XOrOut;
        private bool _IsMostSignificantByte;
        /// <summary>
        /// The computing object itself; the string properties are only its settings formatted for
        /// display, and setting them does not change it.
        /// </summary>
        private CRC _CRC;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; the name passed should match a property name
        /// so bindings pick it up.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; RaisePropertyChanged("Name"); }
        }

        public string Bits
        {
            get { return _Bits; }
            set { _Bits = value; RaisePropertyChanged("Bits"); }
        }

        public string Polynomial
        {
            get { return _Polynomial; }
            set { _Polynomial = value; RaisePropertyChanged("Polynomial"); }
        }

        public string InitailValue
        {
            get { return _InitailValue; }
            set { _InitailValue = value; RaisePropertyChanged("InitailValue"); }
        }

        public bool ReflectIn
        {
            get { return _ReflectIn; }
            set { _ReflectIn = value; RaisePropertyChanged("ReflectIn"); }
        }

        public bool ReflectOut
        {
            get { return _ReflectOut; }
            set { _ReflectOut = value; RaisePropertyChanged("ReflectOut"); }
        }

        public string XOrOut
        {
            get { return _XOrOut; }
            set { _XOrOut = value; RaisePropertyChanged("XOrOut"); }
        }

        public bool IsMostSignificantByte
        {
            get { return _IsMostSignificantByte; }
            set { _IsMostSignificantByte = value; RaisePropertyChanged("IsMostSignificantByte"); }
        }

        public CRC CRC
        {
            get { return _CRC; }
            set { _CRC = value; RaisePropertyChanged("CRC"); }
        }
    }
}
