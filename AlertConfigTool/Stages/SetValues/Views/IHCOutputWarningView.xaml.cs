/*
 * A modal dialog for one IHC output warning. ResultOK becomes true only when the OK button closes
 * it, and isNew decides whether cbmAlert can be changed.
 */
using AlertConfig.Stages.SetValues.Models;
using System.Windows;

namespace AlertConfig.Stages.SetValues.Views
{
    /// <summary>
    /// Interaction logic for IHCOutputWarningView.xaml
    /// </summary>
    public partial class IHCOutputWarningView : Window
    {
        public bool ResultOK { get; set; }

        public IHCOutputWarningView(bool isNew)
        {
            this.InitializeComponent();
            this.cbmAlert.IsEnabled = isNew;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.ResultOK = true;
            this.Close();
        }
    }
}
