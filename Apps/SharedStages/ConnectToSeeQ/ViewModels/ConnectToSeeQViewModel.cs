/*
 * View model for the connection stage. It creates a ConnectToSeeQModel with the stage report,
 * forwards its message, close and next-validation events to the base stage, starts connecting on
 * stage entry and stops on leave. Changes to IsNextValidated switch the retry button between its
 * active and inactive look.
 */
using Apps.MVVM;
using Apps.SharedStages.ConnectToSeeQ.Models;
using Apps.SharedStages.ConnectToSeeQ.Views;
using SOLSANEX.SharedModels;
using IxteVos;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlvoMex;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Apps.SharedStages.ConnectToSeeQ.ViewModels
{
    public class ConnectToSeeQViewModel : StageTemplate
    {
        public ConnectToSeeQModel ConnectToSeeQ { get; set; }

        private string _resetTestImage;
        private string _resetTestImageOff;

        private ImageSource _buttonIcon;
        private Brush _buttonForeground;

        public ConnectToSeeQViewModel(string title, InstallationCenterData icData, bool notification, InstallationCenterApp_e toolType) : base(title, icData)
        {
            // The last constructor argument is passed as false; the model receives the stage
            // report so the connection outcome is recorded there.
            ConnectToSeeQ = new ConnectToSeeQModel(notification, _stageReport, toolType, icData, false);

            ConnectToSeeQ.MessageEvent += new MessageDelegate(Model_Message);
            ConnectToSeeQ.LastWriteChangedEvent += new LastWriteChangedDelegate(Model_LastWriteChangedEvent);
            ConnectToSeeQ.IsNextValidatedEvent += new IsNextValidatedDelegate(Model_IsNextValidatedEvent);
            ConnectToSeeQ.CloseEvent += new CloseDelegate(Close);

            PropertyChanged += ConnectToSeeQViewModel_PropertyChanged;

            _resetTestImage = "pack://application:,,,/Apps;component/Images/1xResetTestOn.png";
            _resetTestImageOff = "pack://application:,,,/Apps;component/Images/1xResetTest.png";

            // Invoked once by hand so the button icon and colour are set before any property
            // change arrives.
            ConnectToSeeQViewModel_PropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs("IsNextValidated"));
        }

        private void ConnectToSeeQViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsNextValidated")
            {
                // Runs on the UI dispatcher because the model's events may raise the property
                // change from a non-UI thread.
                Dispatcher.Invoke(() =>
                {
                    ButtonIcon = new BitmapImage(new Uri(IsNextValidated ? _resetTestImageOff : _resetTestImage));
                    ButtonForeground = new SolidColorBrush(IsNextValidated ? Color.FromArgb(255, 150, 161, 180) : Color.FromArgb(255, 0, 177, 196));  

                    if (IsNextValidated)
                        SerialNumberUpdated(_installationCenterData.SystemInfo.SerialNumber.SerialNumber);
                });
            }
        }

        public ImageSource ButtonIcon
        {
            get => _buttonIcon;
            set => SetField(ref _buttonIcon, value);
        }

        public Brush ButtonForeground
        {
            get => _buttonForeground;
            set => SetField(ref _buttonForeground, value);
        }

        public override async void OnEntry()
        {
            // Read before base.OnEntry runs, so it reflects the entry time the stage held on
            // arrival; DateTime.MinValue means the stage has never been entered.
            var isFirstTimeInStage = _stageReport.StageEntryDateTime == DateTime.MinValue;
            base.OnEntry();

            await ConnectToSeeQ.Connect(isFirstTimeInStage);
        }

        public override bool OnLeave()
        {
            // Any running connection attempt is stopped before the base leave logic decides
            // whether leaving is allowed.
            ConnectToSeeQ.AbortConnect();

            return base.OnLeave();
        }

        public override Guid StageTypeId
        {
            get
            {
                // First throws if the lookup table has no stage type named "Connection".
                return _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "Connection").Select(x => x.AppReportStageTypeId).First();
            }
        }

        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {

        }

        public ICommand RetryCommand
        {
            get
            {
                // Each read returns a new command. The first-entry flag is evaluated at retry
                // time, so after the first entry it is normally false.
                return new RelayCommand(async param => await ConnectToSeeQ.Connect(_stageReport.StageEntryDateTime == DateTime.MinValue));
            }
        }
    }
}
