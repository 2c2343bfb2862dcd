/*
 * Shows the stage's video in a separate modal window bound to the same view model, with the
 * Maximized flag set only while that window is open.
 */
using Apps;
using System.Windows;
using System.Windows.Controls;

namespace Peripherals.Stages.Views
{
    /// <summary>
    /// Interaction logic for PeripheralsView.xaml
    /// </summary>
    public partial class PeripheralsView : UserControl
    {
        public PeripheralsView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = (Stages.ViewModels.PeripheralsViewModel)DataContext;

            vm.VideoModel.Maximized = true;
            var v2 = new VideoView();
            v2.DataContext = vm;
            // ShowDialog blocks until the window closes, so Maximized is reset only afterwards.
            v2.ShowDialog();

            vm.VideoModel.Maximized = false;
        }
    }
}
