using System.Windows.Controls;

namespace Apps.UserControls
{
    /// <summary>
    /// The view of the vehicle selection and signal test stage (VehicleSelectionAndSignalTestStage), which fills its
    /// combo boxes and toggle rows and handles their events.
    /// </summary>
    public partial class UC_VehicleSelectionSignalTest : UserControl
    {
        public UC_VehicleSelectionSignalTest()
        {
            InitializeComponent();
        }
    }
}
