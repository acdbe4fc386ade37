using System.Windows.Controls;

namespace Drabevex.BagorMolot.UI.WPF.Views
{
    /// <summary>
    /// Interaction logic for IdleView.xaml
    /// </summary>
    public partial class IdleView : UserControl
    {
        public IdleView()
        {
            InitializeComponent();
        }
    }
}
