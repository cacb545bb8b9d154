/*
 * A user control that lets the user pick an extra-data type from Types and exposes the matching
 * settings object as Parameter. Choosing a type sets the Type dependency property, whose callback
 * builds a fresh Parameter: an MD5 or text-input object for the final three entries of Types, and
 * otherwise a CrcParameter filled from the entry's CRC. Parameters must be filled with templates
 * first, because each new object copies its byte-order flag or text from them.
 */
using System;
using System.Data.HashFunction;
using System.Windows;
using System.Windows.Controls;
using Beldebex.Language;
using System.ComponentModel;
using System.Windows.Threading;

namespace Beldebex.ControlLibrary.Session
{
    /// <summary>
    /// ExtraDataConfigPanel.xaml 的交互逻辑
    /// </summary>
    public partial class ExtraDataConfigPanel : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register
            ("Type", typeof(int), typeof(ExtraDataConfigPanel), new PropertyMetadata(-1,
                new PropertyChangedCallback(PropertyChangedCallback)));

        private object[] _Parameters;

        private object _Parameter;

        /// <summary>
        /// Each entry pairs a display name with a payload; entries before the final three must
        /// carry a CRC as Item2, since the callback casts them to one.
        /// </summary>
        private Tuple<string, object>[] _Types;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public Tuple<string, object>[] Types
        {
            get { return _Types; }
            set { _Types = value; RaisePropertyChanged("Types"); }
        }

        public int Type
        {
            get
            {
                return (int)GetValue(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }

        public object[] Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; RaisePropertyChanged("Parameters"); }
        }

        public object Parameter
        {
            get { return _Parameter; }
            set { _Parameter = value; RaisePropertyChanged("Parameter"); }
        }

        public ExtraDataConfigPanel()
        {
            // Once the XAML is loaded, the root element's DataContext is pointed at the panel, so
            // its bindings read Types, Type and Parameter here while the panel's own DataContext
            // stays as its parent set it.
            InitializeComponent();

            (this.Content as FrameworkElement).DataContext = this;
        }

        /// <summary>
        /// The default is -1 (nothing chosen), so setting any type, 0 included, builds Parameter.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtraDataConfigPanel panel = d as ExtraDataConfigPanel;
            // Repeats the change through INotifyPropertyChanged so bindings listening there also
            // see the new Type.
            panel.RaisePropertyChanged(e.Property.Name);
            if (e.Property == TypeProperty)
            {
                int index = (int)e.NewValue;

                // The final three indices are fixed slots: length minus three is MD5 using
                // template Parameters[1], minus two and minus one are text inputs using
                // Parameters[2] and Parameters[3]. With five types, index 2 is MD5 and indices 0
                // and 1 are CRCs.
                if (index == panel.Types.Length - 3)
                {
                    panel.Parameter = new Md5Parameter()
                    {
                        IsMostSignificantByte = (panel.Parameters[1] as Md5Parameter).IsMostSignificantByte
                    };
                }
                else if (index == panel.Types.Length - 2)
                {
                    panel.Parameter = new InputParameter()
                    {
                        Text = (panel.Parameters[2] as InputParameter).Text
                    };
                }
                else if (index == panel.Types.Length - 1)
                {
                    panel.Parameter = new InputParameter()
                    {
                        Text = (panel.Parameters[3] as InputParameter).Text
                    };
                }
                else
                {
                    Tuple<string, object> type = panel.Types[index];

                    CRC crc = type.Item2 as CRC;

                    // Hex digits needed for the width, rounded up: 16 bits gives 4, while 5 bits
                    // gives 1 plus 1 for the remainder, so 2.
                    int tempPolynomialLength = crc.Settings.Bits / 4;
                    if (crc.Settings.Bits % 4 > 0)
                        tempPolynomialLength++;

                    // For 16 bits the format is X04, so a value of 5 prints as 0x0005, padded to
                    // the full width.
                    string tempFormat = "X0" + tempPolynomialLength.ToString();

                    // Only the byte-order flag comes from the CRC template; everything else comes
                    // from the chosen CRC's settings.
                    CrcParameter parameter = panel.Parameters[0] as CrcParameter;
                    panel.Parameter = new CrcParameter()
                    {
                        Name = type.Item1,
                        Bits = crc.Settings.Bits.ToString(),
                        Polynomial = "0x" + crc.Settings.Polynomial.ToString(tempFormat),
                        InitailValue = "0x" + crc.Settings.InitialValue.ToString(tempFormat),
                        ReflectIn = crc.Settings.ReflectIn,
                        ReflectOut = crc.Settings.ReflectOut,
                        XOrOut = "0x" + crc.Settings.XOrOut.ToString(tempFormat),
                        IsMostSignificantByte = parameter.IsMostSignificantByte,
                        CRC = crc
                    };
                }
            }
        }
    }
}
