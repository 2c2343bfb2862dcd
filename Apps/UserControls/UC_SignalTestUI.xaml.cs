using System.Windows;
using System.Windows.Controls;

namespace Apps.UserControls
{
    /// <summary>
    /// Interaction logic for UC_SignalTestUI.xaml
    /// </summary>
    public partial class UC_SignalTestUI : UserControl
    {
        public UC_SignalTestUI()
        {
            InitializeComponent();
        }
    }
}
