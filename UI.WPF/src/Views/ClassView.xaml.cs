/*
 * Code-behind for the class screen: Start and Stop clicks act on the station whose view model is
 * the clicked element's DataContext, and Report acts on the screen's own ClassViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Drabevex.BagorMolot.UI.WPF.ViewModels;

namespace Drabevex.BagorMolot.UI.WPF.Views
{
    /// <summary>
    /// Interaction logic for ClassView.xaml
    /// </summary>
    public partial class ClassView : UserControl
    {
        public ClassView()
        {
            InitializeComponent();
        }

        private static StudentViewModel Station(object sender)
        {
            // Throws InvalidCastException when the sender is not a FrameworkElement or its
            // DataContext is not a StudentViewModel.
            return (StudentViewModel)((FrameworkElement)sender).DataContext;
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            Station(sender).StartExam();
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            Station(sender).StopExam();
        }

        private void ReportButton_Click(object sender, RoutedEventArgs e)
        {
            ((ClassViewModel)DataContext).Report();
        }
    }
}
