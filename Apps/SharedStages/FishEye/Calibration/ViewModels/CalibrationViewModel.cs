using Apps.MVVM;
using Apps.SharedStages.ConnectToSeeQ.Models;
using Apps.SharedStages.FishEye.Calibration.Models;
using Apps.SharedStages.FishEye.ProfileSelection.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Apps.SharedStages.FishEye.Calibration.ViewModels
{
    /// <summary>
    /// View model of the calibration stage. It forwards the model's events, loads the chosen
    /// profile's calibration and the live video on entry and detaches from the video on leave.
    /// </summary>
    public class CalibrationViewModel : StageTemplate
    {
        public CalibrationModel CalibModel { get; set; }

        public CalibrationViewModel(string title, InstallationCenterData icData, ProfileSelectionModel profileSelectionModel, ConnectToSeeQModel connectToSeeQ)
            : base(title, icData)
        {
            CalibModel = new CalibrationModel(icData, _stageReport, profileSelectionModel, connectToSeeQ);

            CalibModel.MessageEvent += new MessageDelegate(Model_Message);
            CalibModel.LastWriteChangedEvent += new LastWriteChangedDelegate(Model_LastWriteChangedEvent);
            CalibModel.IsNextValidatedEvent += new IsNextValidatedDelegate(Model_IsNextValidatedEvent);

            // The status bar's reconnect attaches to the video again.
            CB_Reconnect = CalibModel.RenewAttach;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            CalibModel.Load();
        }

        public override bool OnLeave()
        {
            CalibModel.Detach();

            return base.OnLeave();
        }

        public override Guid StageTypeId
        {
            get
            {
                // First throws if no stage type named Calibration exists.
                return _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "Calibration").Select(x => x.AppReportStageTypeId).First();
            }
        }

        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {

        }

        public ICommand CloseTacCommand
        {
            get { return new RelayCommand(param => CalibModel.CloseTacExecute()); }
        }

        /// <summary>
        /// The far TAC burns the profile files with the calibration when it succeeds.
        /// </summary>
        public ICommand FarTacCommand
        {
            get { return new RelayCommand(param => CalibModel.FarTacExecute()); }
        }

        public ICommand CameraFixedCommand
        {
            get { return new RelayCommand(param => CalibModel.CameraFixedExecute()); }
        }

        public ICommand EditCameraDeltaCommand
        {
            get { return new RelayCommand(param => CalibModel.EditCameraDeltaExecute()); }
        }
    }
}
