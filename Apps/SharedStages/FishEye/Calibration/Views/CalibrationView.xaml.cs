using System.Windows.Controls;

namespace Apps.SharedStages.FishEye.Calibration.Views
{
    /// <summary>
    /// Interaction logic for CalibrationView.xaml
    /// </summary>
    public partial class CalibrationView : UserControl
    {
        public CalibrationView()
        {
            InitializeComponent();
        }
    }
}
