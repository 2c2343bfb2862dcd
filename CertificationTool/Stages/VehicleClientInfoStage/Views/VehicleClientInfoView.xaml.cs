/*
 * Code-behind for the vehicle client info view; the window that builds the stage sets its
 * DataContext to the stage's view model.
 */
using System.Windows.Controls;
using System.Windows;
using CertificationTool.Stages.VehicleClientInfoStage.ViewModels;

namespace CertificationTool.Stages.VehicleClientInfoStage.Views
{
    /// <summary>
    /// Interaction logic for VehicleClientInfoView.xaml
    /// </summary>
    public partial class VehicleClientInfoView : UserControl
    {
        public VehicleClientInfoView()
        {
            InitializeComponent();
        }
    }
}
