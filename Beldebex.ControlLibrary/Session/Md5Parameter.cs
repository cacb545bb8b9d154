/*
 * A bindable holder for just the byte-order choice; setting IsMostSignificantByte stores the flag
 * and raises PropertyChanged with that name, so bound views and the owning panel stay in step.
 */
using System.ComponentModel;

namespace Beldebex.ControlLibrary.Session
{
    public class Md5Parameter : INotifyPropertyChanged
    {
        private bool _IsMostSignificantByte;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsMostSignificantByte
        {
            get { return _IsMostSignificantByte; }
            set { _IsMostSignificantByte = value; RaisePropertyChanged("IsMostSignificantByte"); }
        }
    }
}
