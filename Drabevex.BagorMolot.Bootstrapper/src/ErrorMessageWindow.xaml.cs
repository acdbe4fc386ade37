/*
 * Modal error dialog whose title, message and button caption come from the caller; the button only
 * hides the window, so ShowDialog returns and the same instance can be shown again.
 */
using System.Windows;

namespace Drabevex.BagorMolot.Bootstrapper
{
    /// <summary>
    /// Interaction logic for ErrorMessageWindow.xaml
    /// </summary>
    public partial class ErrorMessageWindow : Window
    {
        public ErrorMessageWindow(string titleText, string messageText, string buttonText)
        {
            InitializeComponent();
            TitleTBlock.Text = titleText;
            TextTBlock.Text = messageText;
            OkButton.Content = buttonText;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
