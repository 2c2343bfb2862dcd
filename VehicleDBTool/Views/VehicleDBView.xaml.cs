/*
 * Main tool window. It builds the view model from the installation center data and the
 * communication object, uses it as DataContext, and closes when the view model signals that it is
 * finished.
 */
using System.Windows;
using VehicleDB.Models;
using VehicleDB.ViewModels;

namespace VehicleDB.Views
{
    /// <summary>
    /// Interaction logic for VehicleDBView.xaml
    /// </summary>
    public partial class VehicleDBView : Window
    {
        public VehicleDBView(Apps.InstallationCenterData icData, AlvoMex.ToolCommunication toolCommunication)
        {
            InitializeComponent();           
            VehicleDBViewModel vehicleDBViewModel = new VehicleDBViewModel(icData, toolCommunication);
            DataContext = vehicleDBViewModel ;
            vehicleDBViewModel.CloseEvent += VehicleDBView_CloseEvent;
        }

        /// <summary>
        /// Any finish status and warning flag simply close the window; both arguments are ignored
        /// here.
        /// </summary>
        private void VehicleDBView_CloseEvent(Apps.FinishStatus finishStatus, bool warningInClose = false)
        {
            Close();
        }
    }
}
