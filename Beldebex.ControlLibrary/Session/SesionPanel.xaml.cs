using Beldebex.Communication.Sessions;
using Beldebex.Extention.Classes;
using Beldebex.Language;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.HashFunction;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace Beldebex.ControlLibrary.Session
{
	public class SesionPanel : UserControl, INotifyPropertyChanged, IComponentConnector
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public SesionPanel()
		{
			this.InitializeComponent();
			(base.Content as FrameworkElement).DataContext = this;
			this.ConfigsColumn.Width = new GridLength(5.0);
			this._SessionManager = null;
			this.UpdateSessionDataReceivedEvent(this.UartSession);
			this.UartSession.DataSent += this.OnSessionDataSent;
			this.SendConfig.ExtraDataConfigHyperlink.Click += this.OnExtraDataConfigHyperlinkClick;
			this.SendTextBox.Height = 200.0;
			this.RecevieConfig.PropertyChanged += this.RecevieConfig_PropertyChanged;
			this.SendConfig.PropertyChanged += this.SendConfig_PropertyChanged;
		}

		public double SendAreaHeight
		{
			get
			{
				return (double)base.GetValue(SendAreaHeightProperty);
			}
			set
			{
				base.SetValue(SendAreaHeightProperty, value);
			}
		}

		public ObservableCollection<SessionInfo> SessionInfos { get; } = new ObservableCollection<SessionInfo>();

		public bool IsUseMainWindowSession
		{
			get
			{
				return this._IsSyncMainWindowSession;
			}
			set
			{
				this._IsSyncMainWindowSession = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsUseMainWindowSession"));
				this.Sessions.Clear();
				if (value)
				{
					this.Sessions.AddRange(from si in this.SessionInfos
					where si.IsSelected
					select si.Session);
					return;
				}
				this.Sessions.Add(this.Default);
			}
		}

		public ISession Default { get; set; } = new UartSession();

		public UartSession UartSession
		{
			get
			{
				return this.Default as UartSession;
			}
		}

		public List<ISession> Sessions { get; } = new List<ISession>();

		public bool IsOpen
		{
			get
			{
				return this.Default.IsOpen;
			}
			set
			{
				try
				{
					if (value)
					{
						this.Default.Open();
					}
					else
					{
						this.Default.Close();
					}
					if (this.RecevieConfig.IsShow)
					{
						this.UpdateSessionDataReceivedEvent(this.Default);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private void RecevieConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsShow")
			{
				this.UartSession.DataReceived -= this.OnSessionDataReceivedForAscii;
				this.UartSession.DataReceived -= this.OnSessionDataReceivedForHex;
				if (!this.RecevieConfig.IsShow)
				{
					return;
				}
			}
			else if (e.PropertyName == "IsHex")
			{
				if (!this.RecevieConfig.IsShow)
				{
					return;
				}
			}
			else
			{
				return;
			}
			this.UpdateSessionDataReceivedEvent(this.UartSession);
		}

		private void SendConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsShow")
			{
				if (this.SendConfig.IsShow)
				{
					this.UartSession.DataSent -= this.OnSessionDataSent;
					this.UartSession.DataSent += this.OnSessionDataSent;
					return;
				}
				this.UartSession.DataSent -= this.OnSessionDataSent;
			}
		}

		public void AppendText(string text)
		{
			LogTextBox.Dispatcher.Invoke(new Action(delegate
			{
				LogTextBox.AppendText(text);
				int excessLength = this.LogText.Length - 3145728;
				if (excessLength > 0)
				{
					this.LogText = this.LogText.Remove(0, excessLength);
				}
				if (this.IsAutoScrollCheckBox.IsChecked.GetValueOrDefault())
				{
					this.LogTextBox.ScrollToEnd();
				}
			}), new object[0]);
		}

		private string LogText
		{
			get
			{
				return this.LogTextBox.Text;
			}
			set
			{
				this.LogTextBox.Text = value;
			}
		}

		public string SendText
		{
			get
			{
				return this._SendText;
			}
			set
			{
				this._SendText = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SendText"));
			}
		}

		public bool IsHexSend
		{
			get
			{
				return this._IsHexSend;
			}
			set
			{
				this._IsHexSend = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsHexSend"));
			}
		}

		public bool IsEnableExtralData
		{
			get
			{
				return this._IsEnableExtralData;
			}
			set
			{
				this._IsEnableExtralData = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsEnableExtralData"));
			}
		}

		public bool IsResend
		{
			get
			{
				return this._IsResend;
			}
			set
			{
				this._IsResend = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsResend"));
				_ = this.ResendAsync();
			}
		}

		public int SendInterval
		{
			get
			{
				return this._SendInterval;
			}
			set
			{
				this._SendInterval = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SendInterval"));
			}
		}

		public int SendCount
		{
			get
			{
				return this._SendCount;
			}
			set
			{
				this._SendCount = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SendCount"));
			}
		}

		public void Send(string data)
		{
			this.Sessions.ToList().ForEach(delegate(ISession s)
			{
				s.Send(0, data);
			});
		}

		public void Send(byte[] data)
		{
			this.Sessions.ToList().ForEach(delegate(ISession s)
			{
				s.Send(0, data, 0, data.Length, null);
			});
		}

		public void Send()
		{
			try
			{
				if (string.IsNullOrEmpty(this.SendText))
				{
					MessageBox.Show("发送数据为空。", "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
				else if (!this.IsHexSend)
				{
					if (!this.IsEnableExtralData)
					{
						this.Send(this.SendText);
					}
					else
					{
						string extraText = "";
						if (this._ExtraDataConfig.Type == this._ExtraDataConfig.Types.Length - 3)
						{
							Md5Parameter md5Parameter = this._ExtraDataConfig.Parameters[1] as Md5Parameter;
							MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
							extraText = BitConverter.ToString(md5CryptoServiceProvider.ComputeHash(Encoding.Default.GetBytes(this.SendText))).Replace("-", "");
							bool isMostSignificantByte = md5Parameter.IsMostSignificantByte;
						}
						else if (this._ExtraDataConfig.Type == this._ExtraDataConfig.Types.Length - 2)
						{
							extraText = (this._ExtraDataConfig.Parameters[2] as InputParameter).Text;
						}
						else if (this._ExtraDataConfig.Type == this._ExtraDataConfig.Types.Length - 1)
						{
							extraText = (this._ExtraDataConfig.Parameters[3] as InputParameter).Text;
						}
						else
						{
							extraText = BitConverter.ToString((this._ExtraDataConfig.Parameters[0] as CrcParameter).CRC.ComputeHash(Encoding.Default.GetBytes(this.SendText))).Replace("-", "");
						}
						this.Send(this.SendText + extraText);
					}
				}
				else
				{
					byte[] sendBytes;
					if (this.SendText.TryToBytes(out sendBytes))
					{
						if (!this.IsEnableExtralData)
						{
							this.Send(sendBytes);
						}
						else
						{
							byte[] extraData = new byte[0];
							bool isMostSignificantByte = false;
							if (this._ExtraDataConfig.Type == this._ExtraDataConfig.Types.Length - 3)
							{
								Md5Parameter md5Parameter = this._ExtraDataConfig.Parameters[1] as Md5Parameter;
								MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
								extraData = md5CryptoServiceProvider.ComputeHash(sendBytes);
								isMostSignificantByte = md5Parameter.IsMostSignificantByte;
							}
							else if (this._ExtraDataConfig.Type == this._ExtraDataConfig.Types.Length - 2)
							{
								byte[] inputBytes;
								if ((this._ExtraDataConfig.Parameters[2] as InputParameter).Text.TryToBytes(out inputBytes))
								{
									extraData = inputBytes;
								}
							}
							else if (this._ExtraDataConfig.Type == this._ExtraDataConfig.Types.Length - 1)
							{
								InputParameter inputParameter = this._ExtraDataConfig.Parameters[3] as InputParameter;
								extraData = Encoding.Default.GetBytes(inputParameter.Text);
							}
							else
							{
								CrcParameter crcParameter = this._ExtraDataConfig.Parameters[0] as CrcParameter;
								extraData = crcParameter.CRC.ComputeHash(sendBytes);
								isMostSignificantByte = crcParameter.IsMostSignificantByte;
							}
							if (isMostSignificantByte)
							{
								extraData = extraData.Reverse<byte>().ToArray<byte>();
							}
							this.Send(sendBytes.Concat(extraData).ToArray<byte>());
						}
					}
					else
					{
						MessageBox.Show("输入的数据不是有效的十六进制数据。", "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private async Task ResendAsync()
		{
			if (!this.IsResend)
			{
				this._ResendCancellationTokenSource.Cancel();
				this._ResendCancellationTokenSource.Dispose();
				return;
			}
			this._ResendCancellationTokenSource = new CancellationTokenSource();
			CancellationToken token = this._ResendCancellationTokenSource.Token;
			await TaskEx.Run(delegate
			{
				try
				{
					uint sentCount = 0U;
					while (!token.IsCancellationRequested)
					{
						this.Send();
						if (this.SendCount > 0 && (sentCount += 1U) >= this.SendCount)
						{
							this._ResendCancellationTokenSource.Cancel();
							break;
						}
						TaskEx.Delay(this.SendInterval, token).Wait();
					}
				}
				catch (Exception)
				{
				}
			}, token);
			this.SendConfig.IsResend = false;
		}

		public void RaisePropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SesionPanel panel = d as SesionPanel;
			panel.RaisePropertyChanged(e.Property.Name);
			if (e.Property.Name == "SendAreaHeight")
			{
				panel.SendRow.Height = new GridLength((double)e.NewValue);
			}
		}

		public SessionManager SessionManager
		{
			get
			{
				return this._SessionManager;
			}
			set
			{
				if (this._SessionManager != null)
				{
					this._SessionManager.SessionChanged -= this.OnSessionManagerSessionChanged;
					this._SessionManager.PropertyChanged -= this.OnSessionManagerPropertyChanged;
				}
				this._SessionManager = value;
				this._SessionManager.SessionChanged += this.OnSessionManagerSessionChanged;
				this._SessionManager.PropertyChanged += this.OnSessionManagerPropertyChanged;
			}
		}

		private void OnSessionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Default" && this.IsUseMainWindowSession && this.Sessions.Count <= 1 && SessionManager.Default != null)
			{
				foreach (SessionInfo sessionInfo in this.SessionInfos)
				{
					sessionInfo.IsSelected = (sessionInfo.Session == SessionManager.Default);
				}
			}
		}

		public global::Extention.Debug.ILog Log { get; set; }

		private void OnSessionManagerSessionChanged(object sender, SessionEventArgs e)
		{
			if (e.Type == SessionEventType.Added)
			{
				SessionInfo si = new SessionInfo
				{
					Session = e.Session
				};
				si.PropertyChanged += this.OnSessionInfoPropertyChanged;
				base.Dispatcher.BeginInvoke(new Action(delegate()
				{
					SessionInfos.Add(si);
				}), new object[0]);
				return;
			}
			if (e.Type == SessionEventType.Removed)
			{
				base.Dispatcher.BeginInvoke(new Action(delegate()
				{
					SessionInfo sessionInfo = (from item in SessionInfos
					where item.Session == e.Session
					select item).FirstOrDefault<SessionInfo>();
					if (sessionInfo != null)
					{
						sessionInfo.PropertyChanged -= OnSessionInfoPropertyChanged;
						this.SessionInfos.Remove(sessionInfo);
						this.Sessions.Remove(sessionInfo.Session);
					}
				}), new object[0]);
				return;
			}
			if (e.Type == SessionEventType.DefaultSessionChanged)
			{
				this.UpdateSessionDataReceivedEvent(e.Session);
				e.Session.DataSent += this.OnSessionDataSent;
				return;
			}
			if (e.Type == SessionEventType.DefaultSessionLeaved)
			{
				e.Session.DataReceived -= this.OnSessionDataReceivedForAscii;
				e.Session.DataReceived -= this.OnSessionDataReceivedForHex;
				e.Session.DataSent -= this.OnSessionDataSent;
			}
		}

		private void OnSessionInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SessionInfo sessionInfo = sender as SessionInfo;
			if (e.PropertyName == "IsSelected")
			{
				if (sessionInfo.IsSelected)
				{
					if (!this.Sessions.Contains(sessionInfo.Session))
					{
						this.Sessions.Add(sessionInfo.Session);
						return;
					}
				}
				else
				{
					this.Sessions.Remove(sessionInfo.Session);
				}
			}
		}

		private void UpdateSessionDataReceivedEvent(ISession session)
		{
			session.DataReceived -= this.OnSessionDataReceivedForAscii;
			session.DataReceived -= this.OnSessionDataReceivedForHex;
			if (session.IsOpen)
			{
				if (this.RecevieConfig.IsHex)
				{
					session.DataReceived += this.OnSessionDataReceivedForHex;
					return;
				}
				session.DataReceived += this.OnSessionDataReceivedForAscii;
			}
		}

		private void OnSessionDataReceivedForAscii(object sender, SessionDataReceivedEventArgs e)
		{
			string text = Encoding.Default.GetString(e.Buffer, 0, e.Length);
			this.Log?.Write("{0}[{1}]<-{2}", new object[]
			{
				(sender as ISession).Name,
				text.Length,
				text
			});
		}

		private void OnSessionDataReceivedForHex(object sender, SessionDataReceivedEventArgs e)
		{
			this.Log?.WriteBytes(string.Format("{0}[{1}]<-", (sender as ISession).Name, e.Length), e.Buffer, e.Length);
		}

		private void OnSessionDataSent(object sender, SessionDataSentEventArgs e)
		{
			if (e.Buffer != null)
			{
				this.Log?.WriteBytes(string.Format("{0}[{1}]->", (sender as ISession).Name, e.Length), e.Buffer, e.Length);
			}
			else
			{
				this.Log?.Write("{0}[{1}]->{2}", new object[]
				{
					(sender as ISession).Name,
					e.Text.Length,
					e.Text
				});
			}
		}

		private void OnExtraDataConfigHyperlinkClick(object sender, RoutedEventArgs e)
		{
			ExtraDataConfigPanel extraDataConfigPanel = new ExtraDataConfigPanel
			{
				Parameters = this._ExtraDataConfig.Parameters,
				Types = this._ExtraDataConfig.Types,
				Type = this._ExtraDataConfig.Type
			};
			if (new Dailog("SetAdditionalData")
			{
				Width = 450.0,
				Height = 285.0,
				Owner = Application.Current.MainWindow,
				DialogContent = 
				{
					Content = extraDataConfigPanel
				}
			}.ShowDialog().GetValueOrDefault())
			{
				this._ExtraDataConfig.Update(extraDataConfigPanel.Type, extraDataConfigPanel.Parameter);
			}
		}

		private void OnSendTextHyperlinkClick(object sender, RoutedEventArgs e)
		{
			this.SendText = "";
		}

		private void OnClearLogHyperlinkClick(object sender, RoutedEventArgs e)
		{
			this.LogText = "";
		}

		private void OnVisibleConfigsHyperlinkClick(object sender, RoutedEventArgs e)
		{
			this.ConfigsColumn.Width = ((this.ConfigsColumn.Width.Value <= 5.0) ? new GridLength(180.0) : new GridLength(5.0));
		}

		private void OnSendTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (!this.SendConfig.IsEnterKeySend)
			{
				return;
			}
			if (e.Key == Key.Return)
			{
				this.Send();
				e.Handled = true;
			}
		}

		private void OnSendButtonClick(object sender, RoutedEventArgs e)
		{
			this.Send();
		}

		private void LogAndSendGirdSplitter_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (this.ConfigsColumn.Width.Value <= 5.0)
			{
				this.ConfigsVisibleRun.Text = LanguageManager.Default.GetStringValue("ShowSettings");
				return;
			}
			this.ConfigsVisibleRun.Text = LanguageManager.Default.GetStringValue("HideSettings");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/Beldebex.ControlLibrary;component/session/sesionpanel.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.ConfigsColumn = (ColumnDefinition)target;
				return;
			case 2:
				this.SettingsScrollViewer = (ScrollViewer)target;
				return;
			case 3:
				this.RecevieConfig = (RecieveConfigPanel)target;
				return;
			case 4:
				this.SendConfig = (SendConfigPanel)target;
				return;
			case 5:
				this.SettingAndLogGirdSplitter = (GridSplitter)target;
				return;
			case 6:
				this.SettingAndLogSplitterTextBlock = (TextBlock)target;
				return;
			case 7:
				this.SendRow = (RowDefinition)target;
				return;
			case 8:
				this.LogTextBox = (TextBox)target;
				return;
			case 9:
				this.LogAndSendGirdSplitter = (GridSplitter)target;
				this.LogAndSendGirdSplitter.SizeChanged += this.LogAndSendGirdSplitter_SizeChanged;
				return;
			case 10:
				this.LogAndSendSplitterTextBlock = (TextBlock)target;
				return;
			case 11:
				this.SendTextBox = (TextBox)target;
				this.SendTextBox.PreviewKeyDown += this.OnSendTextBoxPreviewKeyDown;
				return;
			case 12:
				((Button)target).Click += this.OnSendButtonClick;
				return;
			case 13:
				this.VisibleSettingsTextBlock = (TextBlock)target;
				return;
			case 14:
				((Hyperlink)target).Click += this.OnVisibleConfigsHyperlinkClick;
				return;
			case 15:
				this.ConfigsVisibleRun = (Run)target;
				return;
			case 16:
				this.IsAutoScrollCheckBox = (CheckBox)target;
				return;
			case 17:
				((Hyperlink)target).Click += this.OnSendTextHyperlinkClick;
				return;
			case 18:
				((Hyperlink)target).Click += this.OnClearLogHyperlinkClick;
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}

		public static readonly DependencyProperty SendAreaHeightProperty = DependencyProperty.Register("SendAreaHeight", typeof(double), typeof(SesionPanel), new PropertyMetadata(80.0, SesionPanel.PropertyChangedCallback));

		private string _SendText;

		private bool _IsEnableExtralData;

		private bool _IsResend;

		private bool _IsSyncMainWindowSession = true;

		private SessionManager _SessionManager;

		private CancellationTokenSource _ResendCancellationTokenSource;

		private bool _IsHexSend = true;

		private int _SendInterval = 1000;

		private int _SendCount = 10;

		private ExtraDataConfig _ExtraDataConfig = new ExtraDataConfig
		{
			Type = 26,
			Parameters = { [0] = new CrcParameter { CRC = new CRCStandards.MODBUS() } }
		};

		internal ColumnDefinition ConfigsColumn;

		internal ScrollViewer SettingsScrollViewer;

		internal RecieveConfigPanel RecevieConfig;

		internal SendConfigPanel SendConfig;

		internal GridSplitter SettingAndLogGirdSplitter;

		internal TextBlock SettingAndLogSplitterTextBlock;

		internal RowDefinition SendRow;

		internal TextBox LogTextBox;

		internal GridSplitter LogAndSendGirdSplitter;

		internal TextBlock LogAndSendSplitterTextBlock;

		internal TextBox SendTextBox;

		internal TextBlock VisibleSettingsTextBlock;

		internal Run ConfigsVisibleRun;

		internal CheckBox IsAutoScrollCheckBox;

		private bool _contentLoaded;
	}
}
