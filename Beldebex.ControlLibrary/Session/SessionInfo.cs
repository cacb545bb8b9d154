/*
 * Wraps an ISession with a selection flag that raises PropertyChanged on every set, even when the
 * value does not change.
 */
using Beldebex.Communication.Sessions;
using System.ComponentModel;

namespace Beldebex.ControlLibrary.Session
{
    public class SessionInfo : INotifyPropertyChanged
    {
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set 
            { 
                _IsSelected = value;
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unlike IsSelected, this raises no notification, so replacing Session does not update
        /// bindings.
        /// </summary>
        public ISession Session { get; set; }
    }
}
