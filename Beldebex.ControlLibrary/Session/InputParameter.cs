/*
 * A bindable holder for one text value; setting Text stores it and raises PropertyChanged named
 * Text when handlers are attached, even if the text is unchanged.
 */
using System.ComponentModel;

namespace Beldebex.ControlLibrary.Session
{
    public class InputParameter : INotifyPropertyChanged
    {
        private string _Text;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; RaisePropertyChanged("Text"); }
        }
    }
}
