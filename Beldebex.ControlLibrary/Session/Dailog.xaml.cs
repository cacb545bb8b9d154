using System.Windows;

namespace Beldebex.ControlLibrary.Session
{
    /// <summary>
    /// Dialog window holding one panel in DialogContent; OK closes it with DialogResult true.
    /// </summary>
    public partial class Dailog : Window
    {
        /// <param name="titleKey">Language key of the title (e.g. "SetAdditionalData").</param>
        public Dailog(string titleKey)
        {
            InitializeComponent();
            SetResourceReference(TitleProperty, titleKey);
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
