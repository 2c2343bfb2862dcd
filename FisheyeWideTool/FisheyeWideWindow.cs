/*
 * Builds the fisheye wide tool's window as a three-stage workflow: connect, profile selection,
 * then calibration. The stages share objects. The connect view model's ConnectToSeeQ object goes
 * to both later stages, and the profile selection model goes to calibration. So the view models
 * must be built in that order. Each view model gets its own view through AddView, with that view
 * model as its DataContext.
 */
using Apps;
using Apps.SharedStages.ConnectToSeeQ.ViewModels;
using Apps.SharedStages.ConnectToSeeQ.Views;
using Apps.SharedStages.FishEye.Calibration.ViewModels;
using Apps.SharedStages.FishEye.Calibration.Views;
using Apps.SharedStages.FishEye.ProfileSelection.ViewModels;
using Apps.SharedStages.FishEye.ProfileSelection.Views;
using IxteVos.AppReportsRepository;
using AlvoMex;
using System.Windows;
using System.Windows.Media.Media3D;

namespace FisheyeWide
{
    public class FisheyeWideWindow : AppTemplate
    {
        public FisheyeWideWindow(InstallationCenterData icData, ToolCommunication toolCommunication)
         : base(icData, toolCommunication)
        {
            Loaded += FisheyeWideWindow_Loaded;
        }

        /// <summary>
        /// The height is set once the window has loaded, replacing whatever height it had at that
        /// point.
        /// </summary>
        private void FisheyeWideWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Height = 765;
        }
        
        protected override Thickness GetAppStagesMargin()
        {
            return new Thickness(0, 0, 0, 0);
        }
        protected override void SetStagesList()
        {
            // A new list replaces _stages, so any stages built before are dropped.
            _stages = new();

            ConnectToSeeQViewModel cnSQViewModel = new(this.FindResource("ConnectToSeeQTitle"),
                                                         _installationCenterData,
                                                         false,
                                                         InstallationCenterApp_e.FishEyeWide);
            ConnectToSeeQView cnSQView = new() { DataContext = cnSQViewModel };
            cnSQViewModel.AddView(cnSQView);

            // This stage needs ConnectToSeeQ from the connect view model, so the connect stage
            // must exist first.
            ProfileSelectionViewModel profileSelectionViewModel = new("Profile Selection",
                                                                        _installationCenterData,
                                                                        cnSQViewModel.ConnectToSeeQ,
                                                                        InstallationCenterApp_e.FishEyeWide);
            ProfileSelectionView profileSelectionView = new() { DataContext = profileSelectionViewModel };
            profileSelectionViewModel.AddView(profileSelectionView);

            // Calibration uses the profile selection model and the shared connection, so it is
            // built last.
            CalibrationViewModel calibrationViewModel = new("Calibration",
                                                              _installationCenterData,
                                                              profileSelectionViewModel.ProfileSelectionModel,
                                                              cnSQViewModel.ConnectToSeeQ);
            CalibrationView calibrationView = new() { DataContext = calibrationViewModel };
            calibrationViewModel.AddView(calibrationView);

            // Stages are added in the order they were built.
            _stages.Add(cnSQViewModel);
            _stages.Add(profileSelectionViewModel);
            _stages.Add(calibrationViewModel);
        }

        protected override void CreateReport()
        {
            // _appReport is set before the base call, so the base sees the fisheye report object.
            this._appReport = new FisheyeToolAppReport();
            base.CreateReport();
        }
    }
}
