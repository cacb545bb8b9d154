/*
 * A WPF user control that holds send-side options (hex mode, display, logging, Enter-key send,
 * extra data, file send, resend interval and count) as dependency properties. Every one of these
 * properties is registered with the same static change callback. That callback raises
 * INotifyPropertyChanged under the property's registered name, so listeners of either mechanism
 * see each change. The constructor sets the DataContext of the XAML content to the control itself,
 * so bindings inside the XAML resolve against this instance. A key handler lets only digit keys
 * through to the send-count combo box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Beldebex.ControlLibrary.Session
{
    /// <summary>
    /// SendConfigPanel.xaml 的交互逻辑
    /// </summary>
    public partial class SendConfigPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Each read builds a new array: steps of 100 from 100 to 1000, then steps of 1000 up to
        /// 5000, giving 14 entries.
        /// </summary>
        public int[] SendIntervals
        {
            get
            {
                return new int[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 2000, 3000, 4000, 5000 };
            }
        }

        /// <summary>
        /// The choices are strings so that the non-numeric "Infinite" can sit beside the numbers,
        /// while SendCount itself is an int.
        /// </summary>
        public string[] SendCounts { get { return new string[] { "Infinite", "1", "5", "10", "20", "30", "40" ,"50"};}}

        public event PropertyChangedEventHandler PropertyChanged;

        private ExtraDataConfig _ExtraDataConfig = new ExtraDataConfig { Type = 23 };
                 
        // 是否以十六进制接收
        public static readonly DependencyProperty IsHexProperty = DependencyProperty.Register
            (
                "IsHex",
                typeof(bool),
                typeof(SendConfigPanel),
                new PropertyMetadata(true, PropertyChangedCallback)
            );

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

        //是否显示接收区
        public static readonly DependencyProperty IsShowProperty = DependencyProperty.Register
            (
                "IsShow",
                typeof(bool),
                typeof(SendConfigPanel),
                new PropertyMetadata(true, PropertyChangedCallback)
            );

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


        public static readonly DependencyProperty IsEnableLogProperty = DependencyProperty.Register("IsEnableLog", typeof(bool), typeof(SendConfigPanel), new PropertyMetadata(false, PropertyChangedCallback));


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


        // 是否允许回车发送数据
        public static readonly DependencyProperty IsEnterKeySendProperty = DependencyProperty.Register("IsEnterKeySend", typeof(bool), typeof(SendConfigPanel), new PropertyMetadata(false, PropertyChangedCallback));

        public bool IsEnterKeySend
        {
            get
            {
                return (bool)GetValue(IsEnterKeySendProperty);
            }
            set
            {
                SetValue(IsEnterKeySendProperty, value);
            }
        }


        // 是否允许额外数据
        public static readonly DependencyProperty IsEnableExtralDataProperty =
            DependencyProperty.Register("IsEnableExtralData", typeof(bool), typeof(SendConfigPanel), new PropertyMetadata(false, PropertyChangedCallback));

        public bool IsEnableExtralData
        {
            get
            {
                return (bool)GetValue(IsEnableExtralDataProperty);
            }
            set
            {
                SetValue(IsEnableExtralDataProperty, value);
            }
        }

        // 是否发送文件
        public static readonly DependencyProperty IsSendFileProperty =
            DependencyProperty.Register("IsSendFile", typeof(bool), typeof(SendConfigPanel), new PropertyMetadata(false, PropertyChangedCallback));

        public bool IsSendFile
        {
            get
            {
                return (bool)GetValue(IsSendFileProperty);
            }
            set
            {
                SetValue(IsSendFileProperty, value);
            }
        }

        // 是否重发
        public static readonly DependencyProperty IsResendProperty =DependencyProperty.Register("IsResend", typeof(bool), typeof(SendConfigPanel), new PropertyMetadata(false, PropertyChangedCallback));

        public bool IsResend
        {
            get
            {
                return (bool)GetValue(IsResendProperty);
            }
            set
            {
                SetValue(IsResendProperty, value);
            }
        }

        // 重发发送间隔
        public static readonly DependencyProperty SendIntervalProperty =DependencyProperty.Register("SendInterval", typeof(int), typeof(SendConfigPanel), new PropertyMetadata(1000, PropertyChangedCallback));

        /// <summary>
        /// The default of 1000 matches an entry in SendIntervals.
        /// </summary>
        public int SendInterval
        {
            get
            {
                return (int)GetValue(SendIntervalProperty);
            }
            set
            {
                SetValue(SendIntervalProperty, value);
            }
        }

        // 发送次数
        public static readonly DependencyProperty SendCountProperty = DependencyProperty.Register("SendCount", typeof(int), typeof(SendConfigPanel), new PropertyMetadata(10, PropertyChangedCallback));

        /// <summary>
        /// The default of 10 matches the "10" entry of SendCounts only as text, since that list
        /// holds strings.
        /// </summary>
        public int SendCount
        {
            get
            {
                return (int)GetValue(SendCountProperty);
            }
            set
            {
                SetValue(SendCountProperty, value);
            }
        }

        public SendConfigPanel()
        {
            // This must run first, because Content is created here and the next line dereferences
            // it.
            this.InitializeComponent();
            (Content as FrameworkElement).DataContext = this;
        }

        /// <summary>
        /// Public so other code can raise notifications too. With no subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Dependency property callbacks fire when the effective value changes. For example,
        /// SetValue(IsHexProperty, false) on a true value calls this with e.Property.Name "IsHex",
        /// which matches the CLR wrapper name, so RaisePropertyChanged("IsHex") reaches
        /// INotifyPropertyChanged listeners.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SendConfigPanel).RaisePropertyChanged(e.Property.Name);
        }


        /// <summary>
        /// Only the top-row and numeric-keypad digit keys reach the combo box. Every other key,
        /// including Backspace, Delete, the arrow keys and Tab, is swallowed. Shift with a digit
        /// still passes, because e.Key is the same digit key.
        /// </summary>
        private void OnSendCountComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            // 0-9只能输入0-9
            if (e.Key >= Key.D0 && e.Key <= Key.D9)
                return;

            // 小键盘上的0-9
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                return;
            // Marking the event handled stops the combo box from acting on the key.
            e.Handled = true;
        }

        private void OnExtraDataConfigHyperlinkClick(object sender, RoutedEventArgs e)
        {
        }
    }
}
