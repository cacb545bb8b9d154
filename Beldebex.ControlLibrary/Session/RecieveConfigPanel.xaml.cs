/*
 * A user control exposing three on/off receive options, IsHex, IsShow and IsEnableLog, as
 * dependency properties that a host can bind or set. All three start true and share one change
 * callback, which repeats each change as a PropertyChanged event named after the dependency
 * property, so both dependency-property and INotifyPropertyChanged bindings see it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Beldebex.ControlLibrary.Session
{
    /// <summary>
    /// RecieveConfigPanel.xaml 的交互逻辑
    /// </summary>
    public partial class RecieveConfigPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The registered name must equal the CLR property name, because the callback raises
        /// PropertyChanged with e.Property.Name.
        /// </summary>
        public static readonly DependencyProperty IsHexProperty = DependencyProperty.Register
            ("IsHex", typeof(bool), typeof(RecieveConfigPanel), new PropertyMetadata(true,
                new PropertyChangedCallback(PropertyChangedCallback)));

        public static readonly DependencyProperty IsShowProperty = DependencyProperty.Register
            ("IsShow", typeof(bool), typeof(RecieveConfigPanel), new PropertyMetadata(true,
                new PropertyChangedCallback(PropertyChangedCallback)));

        public static readonly DependencyProperty IsEnableLogProperty = DependencyProperty.Register
            ("IsEnableLog", typeof(bool), typeof(RecieveConfigPanel), new PropertyMetadata(true,
                new PropertyChangedCallback(PropertyChangedCallback)));

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsHex
        {
            get
            {
                return (bool)GetValue(IsHexProperty);
            }
            set
            {
                SetValue(IsHexProperty, value);
            }
        }

        public bool IsShow
        {
            get
            {
                return (bool)GetValue(IsShowProperty);
            }
            set
            {
                SetValue(IsShowProperty, value);
            }
        }

        public bool IsEnableLog
        {
            get
            {
                return (bool)GetValue(IsEnableLogProperty);
            }
            set
            {
                SetValue(IsEnableLogProperty, value);
            }
        }

        public RecieveConfigPanel()
        {
            // The XAML root's DataContext is set to the panel itself, so its bindings address
            // these three properties directly.
            InitializeComponent();

            (this.Content as FrameworkElement).DataContext = this;
        }

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs only when a value actually changes, since WPF skips the callback for an equal
        /// value; setting IsHex to true while it is already true raises nothing.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RecieveConfigPanel).RaisePropertyChanged(e.Property.Name);
        }
    }
}
