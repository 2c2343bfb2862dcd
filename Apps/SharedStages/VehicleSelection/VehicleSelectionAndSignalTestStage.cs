/*
 * Runs a wizard stage in which the user picks a vehicle through a chain of combo boxes, chooses a
 * source for each vehicle signal, writes the resulting configuration to the connected device and
 * watches the live signals. Each vehicle-level SelectionChanged handler narrows the shared
 * _vehicleSelected list, clears the lower levels through ClearAllComboBoxesUnder and fills the
 * next combo, so auto-selection ripples down until Cb_Profile_SelectionChanged builds
 * _selectedProfile. Source toggles write into _selectedProfile.Signals and rerun
 * CanBurnSelectedProfile, which gates the burn button. ButtonBurnProfile_Click calls BurnProfile,
 * records the result in the stage report and attaches the GetSignals callback, while _skipEvent
 * must be raised around programmatic selection changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Apps.SharedStages.ConnectToSeeQ.Models;
using Apps.UserControls;
using SOLSANEX.SharedModels;
using IxteVos;
using AlvoMex;
using Newtonsoft.Json;
using TAPILAN;
using TAPILAN.Structs;
using Xceed.Wpf.Toolkit;
using Models;
using MessageBox = System.Windows.MessageBox;

namespace Apps.SharedStages.VehicleSelection
{
    public partial class VehicleSelectionAndSignalTestStage : StageTemplate
    {
        #region private properties

        /// <summary>
        /// Used only by ButtonMoreInfo_Click, which asks the WizardTool to go to a specific step
        /// and passes the selected vehicle as JSON.
        /// </summary>
        ToolCommunication _toolCommunication;
        /// <summary>
        /// Re-entrancy guard checked first by every vehicle combo handler and every signal source
        /// handler. It is raised while the toggles are built, while a combo is cleared, and while
        /// one blinker mirrors its choice onto the other, so a change made by code doesn't rebuild
        /// lists or overwrite signal sources. The CAN mode and polarity switch handlers don't check
        /// it.
        /// </summary>
        bool _skipEvent = false;
        /// <summary>
        /// The view for the whole stage. It is created once in the constructor and set as Content,
        /// and every combo, toggle container and button is reached through it, so the toggles added
        /// in InitializeSignalSources live as long as the stage.
        /// </summary>
        UC_VehicleSelectionSignalTest _vehicleSelection;
        /// <summary>
        /// Engine type names keyed by id, filled as an out value of GetManufacturersAndModels in
        /// FillManufacturerCombobox. Cb_ProductionYear_SelectionChanged maps each vehicle's
        /// engineType id to a display name through this list, so it must be loaded before any year
        /// is selected.
        /// </summary>
        List<EngineType> _engineTypesList;
        /// <summary>
        /// Owns the live signal link to the device. AttachToSignals is called after a burn or a
        /// test reset, and every detach path checks IsAttached first, so a stage that never burned
        /// can still be left or reset without a detach call.
        /// </summary>
        MT_SeeQAttach _mtSeeQAttach;

        /// <summary>
        /// Data source for the vehicle tree: GetManufacturersAndModels feeds the manufacturer
        /// combo, and GetVehicleInfo returns the vehicles, profiles and CAN messages for one model.
        /// </summary>
        MT_VehicleSelection _vehicleSelectionTool;
        /// <summary>
        /// Profile being configured, built in Cb_Profile_SelectionChanged from the chosen vehicle,
        /// profile and CAN message list. It stays null until the first profile is chosen, which is
        /// why the source handlers are kept silent while the toggles are created. BurnProfile,
        /// SetHardwareFields, SetMeioFields, GetAppToSwitch and the source handlers all read or
        /// change its Signals list.
        /// </summary>
        SelectedProfile _selectedProfile;

        /// <summary>
        /// Manufacturer of the current choice, taken from the selected manufacturer item.
        /// SetSelectedVehicle copies its name and Cb_Profile_SelectionChanged reads its logo path,
        /// so both need a manufacturer to have been chosen first.
        /// </summary>
        VehicleManufacturerModel _manufacturerSelected;
        /// <summary>
        /// Vehicles matching every level chosen so far. GetVehicleInfo fills it with all vehicles
        /// of the model, and each lower handler replaces it with the List&lt;VehicleInfo&gt; stored
        /// in its selected item. When that item is null the handler keeps the previous list, so a
        /// cleared combo doesn't empty it.
        /// </summary>
        List<VehicleInfo> _vehicleSelected;
        /// <summary>
        /// CAN messages returned with the model's vehicle info; they are only passed on to the
        /// SelectedProfile constructor.
        /// </summary>
        List<CanMessage> _canMessagesList;
        /// <summary>
        /// Every profile returned for the chosen model. Cb_Trim_SelectionChanged resolves each
        /// vehicle's canProfiles ids against it, and an id with no match gives a profile item whose
        /// value is null.
        /// </summary>
        List<Profile> _fullProfilesList;
        /// <summary>
        /// Value of the selected profile item. Null means the item came from a vehicle with no CAN
        /// profiles or from an id that wasn't found in _fullProfilesList.
        /// </summary>
        Profile _comboProfileSelected;

        /// <summary>
        /// Version info of the hosting application's assembly. Its ProductName is the assembly name
        /// used in the pack URIs of the signal images built in OnEntry.
        /// </summary>
        FileVersionInfo _appVersionInfo;

        /// <summary>
        /// Backing lists for the vehicle combo boxes. Except for the manufacturer, car model and
        /// profile lists, each item's Value is a List&lt;VehicleInfo&gt; grouping every vehicle
        /// that shares the item's text, which is how a choice narrows _vehicleSelected.
        /// ClearAllComboBoxesUnder empties them level by level.
        /// </summary>
        List<ComboBoxListItem> _manufacturerList;
        List<ComboBoxListItem> _carModelList;
        List<ComboBoxListItem> _yearList;
        List<ComboBoxListItem> _engineTypeList;
        List<ComboBoxListItem> _engineCapacityList;
        List<ComboBoxListItem> _productionCountryList;
        List<ComboBoxListItem> _profileList;
        List<ComboBoxListItem> _trimList;

        DateTime _testStartDateTime;

        /// <summary>
        /// Null means the signal test hasn't started yet. ButtonBurnProfile_Click and
        /// buttonResetTest_Click set it back to null before attaching the GetSignals callback.
        /// </summary>
        private bool? _signalTestStarted = null;
        private bool? _speedTestResult = null;
        private bool? _brakeTestResult = null;
        private bool? _rightBlinkTestResult = null;
        private bool? _leftBlinkTestResult = null;
        private bool? _highBeamTestResult = null;
        private bool? _wipersTestResult = null;
        private bool? _reverseTestResult = null;
        private bool? _cruiseControlTestResult = null;
        private bool? _acceleratorPedalTestResult = null;
        /// <summary>
        /// Last CAN mode chosen in the stage, mapped from the combo index by
        /// Cb_CANMode_SelectionChanged. OnEntry reads it to restore the selection when the stage is
        /// entered again, while BurnProfile reads the combo itself instead of this field.
        /// </summary>
        private AlvoMex.CAN_MODE _CAN_MODE = CAN_MODE.Default;

        /// <summary>
        /// Pack URIs of the signal test images, set in OnEntry from the product name.
        /// InitializeSignalTest turns them into BitmapImages, so it must run after they are set.
        /// </summary>
        private string _leftBlinkerImage;
        private string _rightBlinkerImage;
        private string _brakeImage;
        private string _highBeamImage;
        private string _wipersImage;
        private string _testPassedImage;
        private string _testFailedImage;
        private string _resetTestImage;
        private string _reverseImage;

        private string _cruiseControlImage;

        private string _acceleratorPedalImage;
        private bool _brakeDisabled = false;
        private bool _highBeamDisabled = false;
        private bool _wipersDisabled = false;
        private bool _reverseDisabled = false;
        private bool _cruiseControlDisabled = false;
        private bool _acceleratorPedallDisabled = false;

        /// <summary>
        /// Connection data handed in by the caller. BurnProfile takes the file map for AlfHandler
        /// and the product files to merge from it.
        /// </summary>
        private ConnectToSeeQModel _connectToSeeQ;

        /// <summary>
        /// Var used to temporary store test vehicle info files
        /// </summary>
        private Dictionary<FFSFile, TAPI_result_e> _vehicleInfoFiles;

        /// <summary>
        /// Button colour after a successful burn, when the caption changes to BurnAgain.
        /// </summary>
        SolidColorBrush ReburnEnableColor = new SolidColorBrush(Color.FromArgb(255, 126, 211, 33));
        /// <summary>
        /// Colour for an enabled burn or More info button and for the border of the VSS input box.
        /// </summary>
        SolidColorBrush BurnEnableColor = new SolidColorBrush(Color.FromArgb(255, 246, 168, 40));

        #endregion

        #region private methods

        /// <summary>
        /// Builds the view and the device helpers once. InitializeSignalSources runs here, before
        /// OnEntry, so the source toggles, polarity switches and VSS box exist before any handler
        /// or HideSignalsSourceSelection looks them up with OfType().FirstOrDefault(). The combo
        /// handlers are not wired here; OnEntry attaches them and OnLeave removes them.
        /// </summary>
        public VehicleSelectionAndSignalTestStage(string title, InstallationCenterData installationCenterData, ToolCommunication toolCommunication, ConnectToSeeQModel connectToSeeQ) : base(title, installationCenterData)
        {
            _toolCommunication = toolCommunication;

            _vehicleSelection = new UC_VehicleSelectionSignalTest();
            _vehicleSelection.Margin = new Thickness(0, 0, 0, 0);
            _engineTypesList = new List<EngineType>();

            _manufacturerList = new List<ComboBoxListItem>();
            _carModelList = new List<ComboBoxListItem>();
            _yearList = new List<ComboBoxListItem>();
            _engineTypeList = new List<ComboBoxListItem>();
            _engineCapacityList = new List<ComboBoxListItem>();
            _productionCountryList = new List<ComboBoxListItem>();
            _trimList = new List<ComboBoxListItem>();
            _profileList = new List<ComboBoxListItem>();

            // The attach helper uses the shared TAPILAN_Wrapper instance, the same one
            // GetAppToSwitch passes to its command object.
            _mtSeeQAttach = new MT_SeeQAttach(TAPILAN_Wrapper.Instance);
            _vehicleSelectionTool = new MT_VehicleSelection();

            _stageGrid.UpdateLayout(); //force GUI update
            // Runs once per stage instance. OnEntry doesn't rebuild the toggles, so the same
            // controls are reused on every visit.
            InitializeSignalSources();
            
            Content = _vehicleSelection;

            _connectToSeeQ = connectToSeeQ;
        }

        /// <summary>
        /// Looked up by the fixed name VehicleSelection in the report stage types table. First
        /// throws if the table has no such entry.
        /// </summary>
        public override Guid StageTypeId
        {
            get
            {
                return _installationCenterData.LookupTables.AppReportStageTypes
                    .Where(x => x.Name == "VehicleSelection")
                    .Select(x => x.AppReportStageTypeId)
                    .First();
            }
        }

        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on each entry to the stage, and the order of its steps matters. The app version
        /// must be read before the image URIs are built, and the URIs before InitializeSignalTest.
        /// The combo handlers must be subscribed before FillManufacturerCombobox, because selecting
        /// a manufacturer there starts the handler cascade that restores a vehicle chosen earlier.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            //versions
            dynamic app = GetApp(this);
            // GetApp returns the application object as dynamic, so the call binds at run time;
            // only its assembly location is used.
            _appVersionInfo = FileVersionInfo.GetVersionInfo(app.GetType().Assembly.Location);



            //events declaration
            _vehicleSelection.cb_Manufacturer.SelectionChanged += Cb_Manufacturer_SelectionChanged;
            _vehicleSelection.cb_CarModel.SelectionChanged += Cb_CarModel_SelectionChanged;
            _vehicleSelection.cb_ProductionYear.SelectionChanged += Cb_ProductionYear_SelectionChanged;
            _vehicleSelection.cb_engineType.SelectionChanged += Cb_engineType_SelectionChanged;
            _vehicleSelection.cb_EngineCapacity.SelectionChanged += Cb_EngineCapacity_SelectionChanged;
            _vehicleSelection.cb_ProductionCountry.SelectionChanged += Cb_ProductionCountry_SelectionChanged;
            _vehicleSelection.cb_Trim.SelectionChanged += Cb_Trim_SelectionChanged;
            _vehicleSelection.cb_Profile.SelectionChanged += Cb_Profile_SelectionChanged;

            // Each subscription here has a matching removal in OnLeave. Without that removal, a
            // second entry would run every handler twice.
            _vehicleSelection.buttonBurnProfile.Click += ButtonBurnProfile_Click;
            _vehicleSelection.buttonResetTest.Click += buttonResetTest_Click;
            _vehicleSelection.buttonMoreInfo.Click += ButtonMoreInfo_Click;

            // The CAN mode items are rebuilt on every entry in the order Silent, Normal, so index
            // 0 is Silent and index 1 is Normal, which is what Cb_CANMode_SelectionChanged and the
            // Silent reset in Cb_Profile_SelectionChanged assume.
            _vehicleSelection.cb_CANMode.Items.Clear();
            _vehicleSelection.cb_CANMode.Items.Add(FindResource("Silent"));
            _vehicleSelection.cb_CANMode.Items.Add(FindResource("Normal"));
            // Restores the previous choice from _CAN_MODE. With Default, which is its value before
            // any choice, no item is selected.
            switch (_CAN_MODE)
            {
                case CAN_MODE.Silent:
                    _vehicleSelection.cb_CANMode.SelectedItem = FindResource("Silent");
                    break;
                case CAN_MODE.Normal:
                    _vehicleSelection.cb_CANMode.SelectedItem = FindResource("Normal");
                    break;
                default:
                    _vehicleSelection.cb_CANMode.SelectedIndex = -1;
                    break;
            }
            ShowHideCANModeRow();
            // Subscribed only after the selection is restored, so the restore above doesn't run
            // the handler.
            _vehicleSelection.cb_CANMode.SelectionChanged += Cb_CANMode_SelectionChanged;

            // Both rows lose their cells on every entry, so the signal test table shows no cruise
            // control or accelerator pedal cells.
            _vehicleSelection.rowSignalCruiseControl.Cells.Clear();
            _vehicleSelection.rowSignalAcceleratorPedal.Cells.Clear();

            //signals images file names
            _leftBlinkerImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xLeftBlinkerOn.png";
            _rightBlinkerImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xRightBlinkerOn.png";
            _brakeImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xBrakeOn.png";
            _highBeamImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xHighBeamOn.png";
            _wipersImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xWipersOn.png";
            _testPassedImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xTestPassed.png";
            _testFailedImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xTestFailed.png";
            _resetTestImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xResetTestOn.png";
            _reverseImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xReverseGear.png";
            _cruiseControlImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xReverseGear.png";
            _acceleratorPedalImage = @"pack://application:,,,/" + _appVersionInfo.ProductName + ";component/Images/1xReverseGear.png";
            
            // Loads the images built above, dims them, shows speed 0 and hides the test panel
            // until a burn succeeds.
            InitializeSignalTest();
            // Source rows stay hidden unless a profile was already burned on an earlier visit.
            if (_vehicleSelection.buttonBurnProfile.Content.ToString() != Application.Current.FindResource("BurnAgain").ToString())
            {
                HideSignalsSourceSelection();
            }
            // More info stays disabled until Cb_Profile_SelectionChanged has stored a selected
            // vehicle for it to send.
            _vehicleSelection.buttonMoreInfo.IsEnabled = false;
            // Called last, because it may select a manufacturer, which runs the subscribed
            // handlers down to the profile.
            FillManufacturerCombobox();
        }

        /// <summary>
        /// Maps the combo index to _CAN_MODE: 0 is Silent, 1 is Normal, and -1, meaning no
        /// selection, is Default. Only the field changes here; the CAN2_silent value written to the
        /// device comes from the combo in BurnProfile.
        /// </summary>
        private void Cb_CANMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (_vehicleSelection.cb_CANMode.SelectedIndex)
            {
                case 0:
                    _CAN_MODE = CAN_MODE.Silent;
                    break;
                case 1:
                    _CAN_MODE = CAN_MODE.Normal;
                    break;
                default:
                    _CAN_MODE = CAN_MODE.Default;
                    break;
            }
        }

        /// <summary>
        /// Shows the CAN mode row only for users holding the IC_CAN_NORMAL_MODE_ALLOWED role.
        /// Without it the row is removed, so the user can't change the Silent choice that
        /// Cb_Profile_SelectionChanged sets.
        /// </summary>
        private void ShowHideCANModeRow()
        {
            if (_installationCenterData.UserInfo.UserRoles.Contains("IC_CAN_NORMAL_MODE_ALLOWED"))
            {
                ShowCANModeRow();
            }
            else
            {
                HideCANModeRow();
            }
        }
        /// <summary>
        /// Removes the row from its row group. The Parent and Contains checks make a second call do
        /// nothing.
        /// </summary>
        public void HideCANModeRow()
        {
            if (_vehicleSelection.row_CANMode.Parent is TableRowGroup parentContainer && parentContainer.Rows.Contains(_vehicleSelection.row_CANMode))
            {
                parentContainer.Rows.Remove(_vehicleSelection.row_CANMode);
            }
        }

        /// <summary>
        /// Puts the row back into the first row group of whichever table field is not null.
        /// Rows.Add appends, so after a hide and a show the row is the last one in the group rather
        /// than in its earlier place. A table with no row groups is left unchanged.
        /// </summary>
        public void ShowCANModeRow()
        {
            Table parentTable = _vehicleSelection.tableVehicleSelection ?? _vehicleSelection.table_VehicleSelectionAndSignalTest;
            if (parentTable != null && parentTable.RowGroups.Count > 0)
            {
                TableRowGroup parentRowGroup = parentTable.RowGroups[0]; 
                if (!parentRowGroup.Rows.Contains(_vehicleSelection.row_CANMode)) 
                { 
                    parentRowGroup.Rows.Add(_vehicleSelection.row_CANMode);
                }
            }
        }

        /// <summary>
        /// Event handlers are detached first so that re-entering through OnEntry doesn't subscribe
        /// them twice. If detaching from the device fails, the stage can't be left.
        /// </summary>
        public override bool OnLeave()
        {
            //events removal
            _vehicleSelection.cb_Manufacturer.SelectionChanged -= Cb_Manufacturer_SelectionChanged;
            _vehicleSelection.cb_CarModel.SelectionChanged -= Cb_CarModel_SelectionChanged;
            _vehicleSelection.cb_ProductionYear.SelectionChanged -= Cb_ProductionYear_SelectionChanged;
            _vehicleSelection.cb_engineType.SelectionChanged -= Cb_engineType_SelectionChanged;
            _vehicleSelection.cb_EngineCapacity.SelectionChanged -= Cb_EngineCapacity_SelectionChanged;
            _vehicleSelection.cb_ProductionCountry.SelectionChanged -= Cb_ProductionCountry_SelectionChanged;
            _vehicleSelection.cb_Trim.SelectionChanged -= Cb_Trim_SelectionChanged;
            _vehicleSelection.cb_Profile.SelectionChanged -= Cb_Profile_SelectionChanged;

            _vehicleSelection.buttonBurnProfile.Click -= ButtonBurnProfile_Click;
            _vehicleSelection.buttonResetTest.Click -= buttonResetTest_Click;
            _vehicleSelection.buttonMoreInfo.Click -= ButtonMoreInfo_Click;
            _vehicleSelection.cb_CANMode.SelectionChanged -= Cb_CANMode_SelectionChanged;

            // Starts as OK so a stage that never attached can still leave.
            TAPI_result_e ret = TAPI_result_e.TAPI_RESULT_OK;
            if (_mtSeeQAttach.IsAttached)
                ret = _mtSeeQAttach.Detach(false);
            if (ret != TAPI_result_e.TAPI_RESULT_OK)
                return false;

            return base.OnLeave();
        }
        #endregion

        #region events

        /// <summary>
        /// Sends the vehicle stored by SetSelectedVehicle, serialized with Json.NET, to the
        /// WizardTool with the GotoSpecificStep action. The button is enabled only after a profile
        /// has been chosen.
        /// </summary>
        private void ButtonMoreInfo_Click(object sender, RoutedEventArgs e)
        {
            _toolCommunication.DoAction("WizardTool", ToolCommunication.Action.GotoSpecificStep, new string[] { JsonConvert.SerializeObject(_installationCenterData.selectedVehicle) });
        }
        
        /// <summary>
        /// On success, the vehicle and profile ids and the per-signal source pairs are recorded in
        /// the report, and then live signal capture starts. Signals whose source or type has no
        /// lookup entry are left out of the report without warning.
        /// </summary>
        private void ButtonBurnProfile_Click(object sender, RoutedEventArgs e)
        {
            // Stores the current combo choices in selectedVehicle before burning; VehicleSelected
            // receives that object after a successful burn.
            SetSelectedVehicle();
            // The wait cursor covers the blocking burn and is set back to Arrow at the end on both
            // the success and the failure path.
            Mouse.SetCursor(Cursors.Wait);

            WriteFiles_Result_e result = BurnProfile();

            if (result == WriteFiles_Result_e.Success)
            {
                // The report takes the vehicle id and, when there is profile info, the profile
                // link id; a vehicle without a profile gives null for the link.
                _stageReport.AppReport.VehicleInfoId = _selectedProfile.SelectedVehicleInfo.vehicleID;
                ((AppReportWizardModel)_stageReport.AppReport.AppReportModel).VehicleProfileLinkId = _selectedProfile.SelectedProfileInfo?.vehicleSignalsProfileID;

                ((AppReportWizardModel)_stageReport.AppReport.AppReportModel).AppReportWizardSignalSource.Clear();
                foreach (var signal in _selectedProfile.Signals)
                {
                    // Casting to Guid? makes FirstOrDefault return null rather than Guid.Empty
                    // when nothing matches, which the null check below relies on to skip the
                    // signal. The source is matched by the enum's name, such as Digital or
                    // AuxInvert, against SourceDescription.
                    var signalsSourceId = _installationCenterData.LookupTables.SignalsSources
                        .Where(x => x.SourceDescription == signal.SelectedSource.ToString())
                        .Select(x => (Guid?)x.SignalsSourceId)
                        .FirstOrDefault();

                    var signalTypeId = _installationCenterData.LookupTables.SignalTypes
                        .Where(x => x.SignalName == signal.ReportSignalName)
                        .Select(x => (Guid?)x.SignalTypeId)
                        .FirstOrDefault();

                    if (signalsSourceId == null || signalTypeId == null)
                        continue;

                    var appReportWizardSource = new AppReportWizardSignalSourceModel
                    {
                        SignalsSourceId = (Guid)signalsSourceId,
                        SignalTypeId = (Guid)signalTypeId
                    };

                    ((AppReportWizardModel)_stageReport.AppReport.AppReportModel).AppReportWizardSignalSource.Add(appReportWizardSource);
                }

                // null marks the signal test as not started yet, so the GetSignals callback starts
                // counting again.
                _signalTestStarted = null;

                // Attaches only after a successful burn. CanBurnSelectedProfile detaches on every
                // source change, so each new burn starts a fresh attachment for the live test.
                TAPI_result_e detachRet = _mtSeeQAttach.AttachToSignals(new MT_SeeQAttach.callback_GetSignals(GetSignals));

                VehicleSelected(_installationCenterData.selectedVehicle);
                // The "BurnAgain" caption is also how OnEntry detects an earlier burn and keeps
                // the source rows visible.
                _vehicleSelection.buttonBurnProfile.Content = Application.Current.FindResource("BurnAgain").ToString();
                _vehicleSelection.buttonBurnProfile.Background = ReburnEnableColor;
                _vehicleSelection.buttonBurnProfile.BorderBrush = ReburnEnableColor;
            }

            if (result != WriteFiles_Result_e.Success)
            {
                // The message text is the enum name of the failure, shown under the localized
                // UnexpectedError title.
                MessageBox.Show(result.ToString(), FindResource("UnexpectedError").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            Mouse.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Writes the configuration to the device in this order: hardware fields, VSS, CAN page
        /// fields, then the fixed resets, and then the file list. SetMeioFields forces CAN2_silent
        /// to true, so the CAN2_silent assignment after it must stay later for the user's CAN mode
        /// to take effect.
        /// </summary>
        public WriteFiles_Result_e BurnProfile()
        {
            //J1939 warning
            if (_selectedProfile.SelectedProfileInfo?.signalcommunicationbustype.signalCommunicationBusName == "J1939" &&
                _selectedProfile.Signals.Count(x => x.SelectedSource == SignalSource_e.Digital) > 0)
            {
                // Only a warning: with a J1939 bus and any Digital source the user is told, and
                // the burn carries on. The null-conditional on SelectedProfileInfo makes a choice
                // without profile info skip the warning.
                MessageBox.Show(FindResource("J1939Warning").ToString(), FindResource("J1939WarningTitle").ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, _rightToLeft);
            }

            // The GS_CAN2 content comes from the profile and is written as etc/GS_CAN2.csv further
            // down.
            string gs_can2File = _selectedProfile.GetGS_Can2File();

            // First throws if the profile has no VehicleSpeed signal, since FirstOrDefault returns
            // null.
            bool hasAnalogSignal = _selectedProfile.Signals.FirstOrDefault(x => x.SignalType == SignalType_e.VehicleSpeed)
                .SelectedSource == AlvoMex.SignalSource_e.Analog;

            //ALF (static file)
            MT_FfsIo ffs = MT_FfsIo.Instance;
            // The handler's VirtualFiles are copied into the file list after every SetValue call
            // below, so a field set after that copy wouldn't reach the device.
            AlfHandler alfHandler = new AlfHandler(_connectToSeeQ.FfsMap);
            // Writes the AUX wire and VSS wire settings from the profile's signal sources.
            SetHardwareFields(alfHandler, _selectedProfile);

            if (hasAnalogSignal)
            {
                // The speed container holds the source toggle and one Border, built in
                // InitializeSignalSources, whose Child is the VSS text box.
                var speedTextBox = _vehicleSelection.containerTogglesSpeed.Children.OfType<Border>().FirstOrDefault();
                var valueVSS = ((WatermarkTextBox)speedTextBox.Child).Text;
                int vssValue = !string.IsNullOrEmpty(valueVSS) ? Convert.ToInt32(valueVSS) : 0;

                // Valid VSS is 500 to 50000 inclusive, the same range CanBurnSelectedProfile
                // checks. An empty box becomes 0 and is rejected. Convert.ToInt32 throws on digit
                // text that overflows int.
                if (vssValue < 500 || vssValue > 50000)
                {
                    MessageBox.Show(FindResource("VssIncorrect").ToString(), FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                    return WriteFiles_Result_e.WriteFilesFailed;
                }

                // VSS is written only for an analog speed source; other sources don't set it here.
                alfHandler.SetValue<int>("VSS", vssValue);
            }
            SetMeioFields(alfHandler, _selectedProfile);
            // These speed-factor values are reset on every write.
            alfHandler.SetValue<string>("IMS_SpeedFactor_origFactorA", "0.0");
            alfHandler.SetValue<string>("IMS_SpeedFactor_updateCounter", "0");
            // CAN mode index 0 is Silent, so a null selection throws here. Selecting a profile
            // sets index 0 first.
            alfHandler.SetValue<bool>("CAN2_silent", _vehicleSelection.cb_CANMode.SelectedItem.ToString() == FindResource("Silent"));
            // A copy of the handler's virtual files with GS_CAN2.csv appended by the collection
            // initializer.
            List<FFSFile> files = new List<FFSFile>(alfHandler.VirtualFiles)
            {
                new RegularFile("etc/GS_CAN2.csv", gs_can2File)
            };

            // rem.conf is added unless the ImsCfgFile feature is denied. When reading it from the
            // device fails, it is left out without a message and the burn goes on.
            if (!_installationCenterData.FeaturesDenied.Contains("ImsCfgFile"))
            {
                string strConfData;
                if (GetRemConf(out strConfData) == TAPI_result_e.TAPI_RESULT_OK)
                {
                    files.Add(new RegularFile("etc/rem.conf", strConfData));
                }
            }

            // An empty string comes back when the running app command line couldn't be read.
            string appToSwitch = GetAppToSwitch(hasAnalogSignal);

            // Product files come first in MergeFiles, so how duplicates are resolved depends on
            // that method's argument order.
            if (_connectToSeeQ.Product_Files != null && _connectToSeeQ.Product_Files.Count() > 0)
            {
                files = ffs.MergeFiles(_connectToSeeQ.Product_Files, files);
            }

            _vehicleInfoFiles = ffs.GetFilesAsDictionary(files);
            // WriteFiles fills a per-file result into _vehicleInfoFiles through ref. Only files
            // marked OK are added to the report, even when the overall result is a failure.
            WriteFiles_Result_e writeFilesResult = ffs.WriteFiles(ref _vehicleInfoFiles, _installationCenterData.SystemInfo.SerialNumber.SerialNumber, appToSwitch);
            LastWriteChanged(writeFilesResult);

            foreach (var item in _vehicleInfoFiles)
            {
                if (item.Value == TAPI_result_e.TAPI_RESULT_OK)
                {
                    // Each stored report file is the ASCII encoding of the file object's ToString
                    // text, typed through the Text File lookup; First throws if that lookup entry
                    // is missing.
                    _stageReport.AddFile(item.Key.FullFileName, Encoding.ASCII.GetBytes(item.Key.ToString()), _installationCenterData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).First());
                }

            }
            return writeFilesResult;
        }


        /// <summary>
        /// Builds the app command line to pass to WriteFiles. The current line is read from the
        /// device with ps. If the read fails, the result is an empty string.
        /// </summary>
        private string GetAppToSwitch(bool hasAnalogSpeed)
        {
            IxteVos.MT_EyeSphereCommand eyeSphereCommand = new IxteVos.MT_EyeSphereCommand(TAPILAN_Wrapper.Instance, false);
            string presentAppToSwitch = string.Empty;
            string appToSwitchString = string.Empty;    

            TAPI_result_e ret = eyeSphereCommand.ps(ref presentAppToSwitch);
            
            // Example: the line "A CAN2: enabled=true VSSWire: enabled=true", with no Digital
            // source and an analog speed with the flag false, loses its CAN2 pair and becomes "A
            // VSSWire: enabled=true", with two spaces. The VSSWire pass then finds no later colon,
            // so the tail keeps enabled=true.
            if (ret == TAPI_result_e.TAPI_RESULT_OK)
            {
                bool hasCan2Signal = _selectedProfile.Signals.Any(x => x.SelectedSource == SignalSource_e.Digital);
                // This flag is true when "VssWireSwitchApp" appears in FeaturesDenied, which is
                // the reverse of what the name suggests. It drives whether VSSWire is removed.
                bool hasVssWireSwitcherLicense = _installationCenterData.FeaturesDenied.Contains("VssWireSwitchApp");

                // CAN2 stays enabled only when some signal uses the Digital source; otherwise its
                // enabled flag is removed.
                if (hasCan2Signal)
                    appToSwitchString = GetNewApp(presentAppToSwitch, "CAN2:", false);
                else
                    appToSwitchString = GetNewApp(presentAppToSwitch, "CAN2:", true);

                //we need to keep presence of parameter, but de-activate when VSS Wire Switcher license is available
                if (hasAnalogSpeed)
                    appToSwitchString = GetNewApp(appToSwitchString, "VSSWire:", hasVssWireSwitcherLicense);
                else
                    appToSwitchString = GetNewApp(appToSwitchString, "VSSWire:", true);
            }

            return appToSwitchString;
        }

        /// <summary>
        /// Copies the device's rem.conf and drops the listed calibration keys inside the [HRV]
        /// section, so the new vehicle starts without them. Every other line is kept in order, and
        /// each is written back with a trailing '\n'.
        /// </summary>
        private TAPI_result_e GetRemConf(out string retData)
        {
            MT_FfsIo ffs = MT_FfsIo.Instance;
            String eyeReadString = "";

            // ReadFile fills the whole file text through ref. On failure retData stays empty and
            // the error code is returned.
            TAPI_result_e ret = ffs.ReadFile("etc/rem.conf", ref eyeReadString);
            retData = "";
            if (ret != TAPI_result_e.TAPI_RESULT_OK)
                return ret;

            // Splitting on '\n' keeps any '\r' on the line and turns a trailing newline into a
            // last empty line, so "a\n" comes back as "a\n\n".
            string[] lines = eyeReadString.Split('\n');
            // Lines before any section header are treated as outside [HRV].
            bool inHRV = false;
            foreach (string line in lines)
            {
                // Any line holding both brackets counts as a section header and sets whether later
                // lines are inside [HRV].
                if (line.Contains("[") && line.Contains("]"))
                {
                    inHRV = line.Contains("[HRV]");
                    //remove all fields inside the [HRV] group
                }
                else
                {
                    if (inHRV)
                    {
                        // Only the text before the first '=' is compared. A line without '=' is
                        // compared as a whole.
                        string[] pair = line.Split('=');
                        // Example: "scaMeanX = 1.5" splits to "scaMeanX ", which trims to a listed
                        // key, so the line is dropped. "scaMeanXY=2" is kept because the match is
                        // exact.
                        if (new string[] { "scaCovXX",
                                           "scaCovXY",
                                           "scaCovYY",
                                           "scaFactorMean",
                                           "scaFactorVariance",
                                           "scaMeanX",
                                           "scaMeanY",
                                           "scaWeight"}.Contains(pair[0].Trim()))
                        {
                            continue;
                        }
                    }
                }
                retData += line + '\n';
            }

            return ret;
        }

        /// <summary>
        /// Edits the space-separated app command line read from the device. With remove set, only
        /// the literal "CAN2: enabled=true" or "VSSWire: enabled=true" is stripped. Otherwise the
        /// parameter is appended or forced to enabled=true. For example, "X CAN2:" becomes "X CAN2:
        /// enabled=true", and "CAN2: enabled=false VSSWire: a" has only its CAN2 segment rewritten
        /// to "CAN2: enabled=true VSSWire: a".
        /// </summary>
        string GetNewApp(string presentApp, string prm, bool remove = false)
        {
            string ret = null;

            // A prm other than "CAN2:" or "VSSWire:" returns null from this branch.
            if (remove)
            {
                if (prm == "CAN2:")
                    ret = presentApp.Replace("CAN2: enabled=true", "")?.TrimEnd();

                if (prm == "VSSWire:")
                    ret = presentApp.Replace("VSSWire: enabled=true", "")?.TrimEnd();

                return ret;
            }

            // Contains is case-sensitive and matches anywhere, so a parameter name that ends in
            // "CAN2:" also counts as present.
            if (!presentApp.Contains(prm))
            {
                // An empty presentApp gives " CAN2: enabled=true", with a leading space.
                ret = presentApp + " " + prm + " enabled=true";
            }
            else
            {
                // old app already contains prm)
                int inx = presentApp.IndexOf(prm);
                // a is everything before the first occurrence of prm, and b starts at prm.
                string a = presentApp.Substring(0, inx);
                string b = presentApp.Substring(inx);
                // The search for the next ':' starts after prm itself, so the segment c runs from
                // prm to just before the next parameter name. Only that segment is edited, and the
                // rest of the line is kept as it is.
                int inx1 = b.IndexOf(":", prm.Length);
                // With no later ':', prm is the last parameter and the whole tail b is edited.
                if (inx1 > 0)
                {
                    // The cut is at the next colon, so c also holds the following parameter's
                    // name. For "CAN2: x=1 VSSWire: y", c is "CAN2: x=1 VSSWire" and d is ": y".
                    string c = b.Substring(0, inx1);
                    string d = b.Substring(inx1);
                    if (!c.Contains("enabled"))
                    {
                        // With no enabled in the segment, " enabled=true" is inserted right after
                        // prm, so "CAN2: x=1 VSSWire" becomes "CAN2: enabled=true x=1 VSSWire".
                        c = c.Replace(prm, prm + " enabled=true");
                    }
                    else
                    {
                        // Only enabled=false is flipped; a segment that already has enabled=true,
                        // or any other enabled value, is left unchanged.
                        c = c.Replace("enabled=false", "enabled=true");
                    }
                    ret = a + c + d;
                }
                else
                {
                    // Here b is the whole tail from prm, so "CAN2: x=1" becomes "CAN2: x=1
                    // enabled=true", with the flag appended at the end rather than after prm.
                    if (!b.Contains("enabled"))
                    {
                        b += " enabled=true";
                    }
                    else
                    {
                        b = b.Replace("enabled=false", "enabled=true");
                    }
                    ret = a + b;
                }
            }

            return ret;
        }

        /// <summary>
        /// populate all the given fields for CAN page of a given profile.
        /// </summary>
        /// <param name="alfHandler"></param>
        /// <param name="selectedProfile"></param>
        private void SetMeioFields(AlfHandler alfHandler, SelectedProfile selectedProfile)
        {
            bool hasCan2Signal = selectedProfile.Signals.Any(x => x.SelectedSource == SignalSource_e.Digital);

            // CAN2_enabled is written false for every profile, whether or not any signal uses the
            // Digital source.
            alfHandler.SetValue<bool> ("CAN2_enabled", false);
            // Without profile info the baud rate defaults to 500. The baudRate value is cast
            // through int to ulong.
            alfHandler.SetValue<ulong>("CAN2_baudRate", (ulong)(selectedProfile.SelectedProfileInfo != null ? (int)selectedProfile.SelectedProfileInfo.canBaudrate.baudRate : 500)); //[kbit/s]
            alfHandler.SetValue<bool> ("CAN2_silent"  , true);

            if (hasCan2Signal)
            {
                try
                {
                    string existingSensors = alfHandler.GetValue<string>("CAN2_sensors");
                    // Adds "GS_CAN2" to the front of the sensor set unless it is already there.
                    // For example, "{ \"A\" }" becomes "{ \"GS_CAN2\", \"A\" }". If the value
                    // can't be read, the catch writes a set holding only GS_CAN2.
                    if (!existingSensors.Contains("\"GS_CAN2\""))
                    {
                        string newSensors = existingSensors == "{ }" ? "{ \"GS_CAN2\" }" : "{ \"GS_CAN2\"," + existingSensors.Substring(existingSensors.IndexOf("{") + 1);
                        alfHandler.SetValue<string>("CAN2_sensors", newSensors);
                    }
                }
                catch
                {
                    alfHandler.SetValue<string>("CAN2_sensors", "{ \"GS_CAN2\" }");
                }
            }

            // The extended id flag is set only when CAN2 is in use.
            alfHandler.SetValue<bool> ("CAN2_extendId" , hasCan2Signal && selectedProfile.IsExtended);
        }

         

        /// <summary>
        /// Asks the user only when the version string is empty, and returns true only if they
        /// answer Yes. Any non-empty version returns false without asking.
        /// </summary>
        private bool ConfigJ1939(string mestVersion)
        {
            bool _enableCaJ1939 = false;
            if (mestVersion == "")
            {
                MessageBoxResult messageBoxResult = MessageBox.Show(FindResource("MestDoesNotSupportJ1939").ToString(), FindResource("MestError").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    _enableCaJ1939 = true;
                }
            }
            return _enableCaJ1939;
        }

        /// <summary>
        /// Only the first signal whose source is Aux or AuxInvert drives the single AUX wire, which
        /// is why ResetOtherComboBoxes allows only one Aux signal. Polarity is high for Aux and low
        /// for AuxInvert. Signal types with no mapping fall back to "none".
        /// </summary>
        private void SetHardwareFields(AlfHandler alfHandler, SelectedProfile selectedProfile)
        {
            string AUXWire = "";
            string AUXPolarity = "";

            // Aux and AuxInvert both count, so an inverted signal still claims the AUX wire.
            Signal profileSignal = selectedProfile.Signals.FirstOrDefault(x => (x.SelectedSource == SignalSource_e.Aux) || (x.SelectedSource == SignalSource_e.AuxInvert));
            if (profileSignal != null)
            {
                switch (profileSignal.SignalType)
                {
                    // Both blinkers share the single blink setting, which matches the toggles
                    // forcing both blinkers onto Aux together.
                    case SignalType_e.Turn_Indicator_Left:
                    case SignalType_e.Turn_Indicator_Right:
                        AUXWire = "blink";
                        break;
                    case SignalType_e.Brake:
                        AUXWire = "brake";
                        break;
                    case SignalType_e.HighBeamOn:
                        AUXWire = "highBeam";
                        break;
                    case SignalType_e.WipersOn:
                        AUXWire = "wipers";
                        break;
                    // Types not listed, such as ReverseGear, CruiseControl or
                    // AcceleratorPedalPressed, write none when they are on Aux. The polarity set
                    // here is overwritten by the second switch.
                    default:
                        AUXWire = "none";
                        AUXPolarity = "high";
                        break;
                }

                // Polarity comes from the source alone: Aux is high and AuxInvert is low. The
                // default branch isn't reached, since profileSignal was chosen for being Aux or
                // AuxInvert.
                switch (profileSignal.SelectedSource)
                {
                    case SignalSource_e.Aux:
                        AUXPolarity = "high";
                        break;
                    case SignalSource_e.AuxInvert:
                        AUXPolarity = "low";
                        break;
                    default:
                        AUXPolarity = "high";
                        break;
                }
            }
            else
            {
                // With no Aux signal the wire is set to none with high polarity.
                AUXWire = "none";
                AUXPolarity = "high";
            }

            bool isVssSourceAnalog = selectedProfile.Signals.FirstOrDefault(x => x.SignalType == SignalType_e.VehicleSpeed).SelectedSource == SignalSource_e.Analog;
            bool hasVssWireSwitcherLicense = _installationCenterData.FeaturesDenied.Contains("VssWireSwitchApp");

            // AUXWire_enabled is written true even when the wire is none.
            alfHandler.SetValue<bool>("AUXWire_enabled", true);
            alfHandler.SetValue<string>("AUXWire", AUXWire);
            alfHandler.SetValue<string>("AUXPolarity", AUXPolarity);

            //we need to keep presence of parameter, but de-activate when VSS Wire Switcher license is available
            alfHandler.SetValue<bool>("VSSWire_enabled", isVssSourceAnalog && hasVssWireSwitcherLicense);
            // The VSS wire pin is fixed at A6 for every profile.
            alfHandler.SetValue<string>("VSSWire_GPIOpin", "A6");
        }

        /// <summary>
        /// Every vehicle level handler follows the same pattern: reset the signals, clear the
        /// levels below, build the next list, then auto-select a single entry or the vehicle chosen
        /// earlier, which runs the next handler in turn.
        /// </summary>
        private void Cb_Manufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.Manufacturer);

            // The sender is cb_Manufacturer, and each item's Value holds the manufacturer with its
            // models.
            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItemValue = (ComboBoxListItem)comboboxSender.SelectedItem;
            VehicleManufacturerAndModelsModel manufacturerAndModels = (VehicleManufacturerAndModelsModel)selectedItemValue.Value;

            _manufacturerSelected = manufacturerAndModels.Manufacturer;

            // Models are listed in name order, and each item carries its own VehicleInfo for the
            // next handler.
            foreach (var item in manufacturerAndModels.VehicleInfo.OrderBy(n => n.modelName))
            {
                _carModelList.Add(new ComboBoxListItem(item.modelName, item));
            }
            _vehicleSelection.cb_CarModel.ItemsSource = _carModelList;

            // With no models the manufacturer combo is made read-only and nothing cascades.
            if (manufacturerAndModels.VehicleInfo == null || manufacturerAndModels.VehicleInfo.Count == 0)
            {
                _vehicleSelection.cb_Manufacturer.SelectedItem = string.Empty;
                _vehicleSelection.cb_Manufacturer.IsReadOnly = true;
            }
            else if (manufacturerAndModels.VehicleInfo.Count == 1)
            {
                // A single model is selected automatically, which runs
                // Cb_CarModel_SelectionChanged.
                _vehicleSelection.cb_CarModel.SelectedIndex = 0;
            }
            else if (!string.IsNullOrEmpty(_installationCenterData.selectedVehicle?.VehicleModelName))
            {
                // Reselects the model chosen on an earlier visit by name. With no match
                // SelectedItem becomes null and the chain stops here.
                _vehicleSelection.cb_CarModel.SelectedItem = _vehicleSelection.cb_CarModel.Items
                    .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.VehicleModelName).FirstOrDefault();
            }
        }

        private void Cb_CarModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.CarModel);

            // The manufacturer is read from the combo rather than from _manufacturerSelected; both
            // come from the same item.
            ComboBoxListItem selectedManufacturer = ((ComboBoxListItem)_vehicleSelection.cb_Manufacturer.SelectedItem);
            VehicleManufacturerAndModelsModel manufacturerAndModels = (VehicleManufacturerAndModelsModel)selectedManufacturer.Value;

            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem comboItem = (ComboBoxListItem)comboboxSender.SelectedItem;
            VehicleInfo vehicleInfo = (VehicleInfo)comboItem.Value;

            // One call fills three fields through out: the model's vehicles, its profiles and its
            // CAN messages. They keep these values until another model is chosen.
            RequestStatus_e result = _vehicleSelectionTool.GetVehicleInfo(manufacturerAndModels.Manufacturer, vehicleInfo.modelName, out _vehicleSelected, out _fullProfilesList, out _canMessagesList);

            if (result == RequestStatus_e.OK)
            {
                foreach (var vehicle in _vehicleSelected)
                {
                    // Worked example: vehicle A built from 2003 to 2005 and vehicle B from 2005
                    // with no end year give the items 2003 [A], 2004 [A] and 2005 [A, B]. A
                    // missing end year counts as a single year.
                    int startYear = Convert.ToInt32(vehicle.productionYearBegin);
                    int endYear;
                    if (!string.IsNullOrEmpty(vehicle.productionYearEnd))
                        endYear = Convert.ToInt32(vehicle.productionYearEnd);
                    else
                        endYear = startYear;

                    // 2003-2010
                    for (int i = startYear; i <= endYear; i++)
                    {
                        if (_yearList.Exists(x => x.Text == i.ToString()))
                        {
                            ((List<VehicleInfo>)_yearList.Find(x => x.Text == i.ToString()).Value).Add(vehicle);
                        }
                        else
                        {
                            _yearList.Add(new ComboBoxListItem(i.ToString(), new List<VehicleInfo>() { vehicle }));
                        }
                    }
                }

                // Ordered by text, which matches numeric order for years of equal length.
                _vehicleSelection.cb_ProductionYear.ItemsSource = _yearList.OrderBy(x => x.Text);

                if (_vehicleSelection.cb_ProductionYear.ItemsSource == null || _yearList.Count == 0)
                {
                    _vehicleSelection.cb_ProductionYear.SelectedItem = string.Empty;
                }
                else if (_yearList.Count == 1)
                {
                    _vehicleSelection.cb_ProductionYear.SelectedIndex = 0;
                }
                else if (_installationCenterData.selectedVehicle != null)
                {
                    // Restores the earlier year by comparing each item's text with the stored
                    // year.
                    for (int i = 0; i < _vehicleSelection.cb_ProductionYear.Items.Count; i++)
                    {
                        ComboBoxListItem item = (ComboBoxListItem)_vehicleSelection.cb_ProductionYear.Items[i];
                        if (item.Text == _installationCenterData.selectedVehicle.ProductionYear.ToString())
                        {
                            _vehicleSelection.cb_ProductionYear.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                // On a failed request the lower levels are cleared again and the error code is
                // shown as a number.
                ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.CarModel);
                MessageBox.Show(string.Format(FindResource("GeneralError").ToString(), (int)result),
                    FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Cb_ProductionYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.ProductionYear);

            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItem = (ComboBoxListItem)comboboxSender.SelectedItem;

            // A null item, as after the combo is cleared, keeps the list from the level above.
            if (selectedItem != null)
            {
                _vehicleSelected = (List<VehicleInfo>)selectedItem.Value;
            }

            // Vehicles are grouped by engine type name, and vehicles with no engine type share one
            // NA item.
            foreach (var vehicle in _vehicleSelected)
            {
                // First throws when an engine type id is missing from _engineTypesList. A null
                // type is listed as "NA".
                string engineType = vehicle.engineType != null ? _engineTypesList.Where(x => x.engineTypesId == vehicle.engineType).FirstOrDefault().engineType : "NA";

                if (_engineTypeList.Exists(x => x.Text == engineType))
                {
                    ((List<VehicleInfo>)_engineTypeList.Find(x => x.Text == engineType).Value).Add(vehicle);
                }
                else
                {
                    _engineTypeList.Add(new ComboBoxListItem(engineType, new List<VehicleInfo>() { vehicle }));
                }
            }

            _vehicleSelection.cb_engineType.ItemsSource = _engineTypeList.OrderBy(x => x.Text);

            if (_vehicleSelection.cb_engineType.ItemsSource == null || _engineTypeList.Count == 0)
            {
                _vehicleSelection.cb_engineType.SelectedItem = string.Empty;
            }
            else if (_engineTypeList.Count == 1)
            {
                // A single engine type is picked automatically, which runs the engine type handler
                // in turn.
                _vehicleSelection.cb_engineType.SelectedIndex = 0;
            }
            else if (_installationCenterData.selectedVehicle != null)
            {
                _vehicleSelection.cb_engineType.SelectedItem = _vehicleSelection.cb_engineType.Items
                    .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.EngineType).FirstOrDefault(); ;
            }
        }

        private void Cb_engineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.EngineType);
            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItem = (ComboBoxListItem)comboboxSender.SelectedItem;

            if (selectedItem != null)
            {
                _vehicleSelected = (List<VehicleInfo>)selectedItem.Value;
            }

            foreach (var vehicle in _vehicleSelected)
            {
                // Grouped by the capacity's text form.
                string engineCapacity = vehicle.engineCapacity.ToString();
                if (_engineCapacityList.Exists(x => x.Text == engineCapacity))
                {
                    ((List<VehicleInfo>)_engineCapacityList.Find(x => x.Text == engineCapacity).Value).Add(vehicle);
                }
                else
                {
                    _engineCapacityList.Add(new ComboBoxListItem(engineCapacity, new List<VehicleInfo>() { vehicle }));
                }
            }

            // Text ordering puts "1600" before "900", since it compares characters rather than
            // values.
            _vehicleSelection.cb_EngineCapacity.ItemsSource = _engineCapacityList.OrderBy(x => x.Text);

            if (_vehicleSelection.cb_EngineCapacity.ItemsSource == null || _engineCapacityList.Count == 0)
            {
                _vehicleSelection.cb_EngineCapacity.SelectedItem = string.Empty;
            }
            else if (_engineCapacityList.Count == 1)
            {
                _vehicleSelection.cb_EngineCapacity.SelectedIndex = 0;
            }
            else if (_installationCenterData.selectedVehicle != null)
            {
                _vehicleSelection.cb_EngineCapacity.SelectedItem = _vehicleSelection.cb_EngineCapacity.Items
                    .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.EngineCapacity).FirstOrDefault(); ;
            }
        }

        private void Cb_EngineCapacity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.EngineCapacity);
            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItem = (ComboBoxListItem)comboboxSender.SelectedItem;

            if (selectedItem != null)
            {
                _vehicleSelected = (List<VehicleInfo>)selectedItem.Value;
            }

            foreach (var vehicle in _vehicleSelected)
            {
                // The country name is localized through resources when a matching key exists.
                // Otherwise the raw name is shown, and "N/A" is used when there is no country id.
                string countryName = vehicle.productionCountryID != null ? _installationCenterData.LookupTables.Countries.Where(x => x.CountriesId == vehicle.productionCountryID).FirstOrDefault().CountryName : "N/A";
                string productionCountry = this.TryFindResource(countryName)?.ToString() ?? string.Empty;
                if (productionCountry == string.Empty)
                {
                    productionCountry = countryName;
                }

                // Grouping uses the displayed name, so two country ids that show the same text
                // merge into one item.
                if (_productionCountryList.Exists(x => x.Text == productionCountry))
                {
                    ((List<VehicleInfo>)_productionCountryList.Find(x => x.Text == productionCountry).Value).Add(vehicle);
                }
                else
                {
                    _productionCountryList.Add(new ComboBoxListItem(productionCountry, new List<VehicleInfo>() { vehicle }));
                }
            }

            _vehicleSelection.cb_ProductionCountry.ItemsSource = _productionCountryList.OrderBy(x => x.Text);

            if (_vehicleSelection.cb_ProductionCountry.ItemsSource == null || _productionCountryList.Count == 0)
            {
                _vehicleSelection.cb_ProductionCountry.SelectedItem = string.Empty;
            }
            else if (_productionCountryList.Count == 1)
            {
                _vehicleSelection.cb_ProductionCountry.SelectedIndex = 0;
            }
            else if (_installationCenterData.selectedVehicle != null)
            {
                _vehicleSelection.cb_ProductionCountry.SelectedItem = _vehicleSelection.cb_ProductionCountry.Items
                    .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.ProductionCountry).FirstOrDefault(); ;
            }
        }

        private void Cb_ProductionCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.ProductionCountry);
            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItem = (ComboBoxListItem)comboboxSender.SelectedItem;

            if (selectedItem != null)
            {
                _vehicleSelected = (List<VehicleInfo>)selectedItem.Value;
            }

            foreach (var vehicle in _vehicleSelected)
            {
                // A vehicle with no trim gets an item with empty text.
                string trim = vehicle.trim == null ? "" : vehicle.trim;
                if (_trimList.Exists(x => x.Text == trim))
                {
                    ((List<VehicleInfo>)_trimList.Find(x => x.Text == trim).Value).Add(vehicle);
                }
                else
                {
                    _trimList.Add(new ComboBoxListItem(trim, new List<VehicleInfo>() { vehicle }));
                }
            }

            // Unlike the other levels, trims keep the order in which the vehicles were listed.
            _vehicleSelection.cb_Trim.ItemsSource = _trimList;

            if (_vehicleSelection.cb_Trim.ItemsSource == null || _trimList.Count == 0)
            {
                _vehicleSelection.cb_Trim.SelectedItem = string.Empty;
            }
            else if (_trimList.Count == 1)
            {
                _vehicleSelection.cb_Trim.SelectedIndex = 0;
            }
            else if (_installationCenterData.selectedVehicle != null)
            {
                _vehicleSelection.cb_Trim.SelectedItem = _vehicleSelection.cb_Trim.Items
                    .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.Trim).FirstOrDefault(); ;
            }
        }

        private void Cb_Trim_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            HideSignalSources();
            ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.Trim);
            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItem = (ComboBoxListItem)comboboxSender.SelectedItem;

            if (selectedItem != null)
            {
                _vehicleSelected = (List<VehicleInfo>)selectedItem.Value;
            }

            // Profile labels are numbered in order across all vehicles for this trim. For example,
            // two vehicles with 2 and 0 profiles give Profile 1, Profile 2 and Profile 3. Ordering
            // by text puts "Profile 10" before "Profile 2".
            int profileIndex = 1;
            foreach (var vehicle in _vehicleSelected)
            {
                // A vehicle without CAN profiles still gets one item, with a null value.
                if (vehicle.canProfiles.Length == 0)
                {
                    _profileList.Add(new ComboBoxListItem($"Profile {profileIndex}", null));
                    profileIndex++;
                }
                else
                {
                    foreach (Guid? profileId in vehicle.canProfiles)
                    {
                        // An id missing from _fullProfilesList also gives a null value, which
                        // Cb_Profile_SelectionChanged treats like a vehicle without profiles.
                        _profileList.Add(new ComboBoxListItem($"Profile {profileIndex}", _fullProfilesList.Where(x => x.vehicleSignalsProfileID == profileId).FirstOrDefault()));
                        profileIndex++;
                    }
                }
            }

            _vehicleSelection.cb_Profile.ItemsSource = _profileList.OrderBy(x => x.Text);

            if (_vehicleSelection.cb_Profile.ItemsSource == null || _profileList.Count == 0)
            {
                _vehicleSelection.cb_Profile.SelectedItem = string.Empty;
            }
            else if (_profileList.Count == 1)
            {
                // A single profile is picked automatically, which builds _selectedProfile and
                // fills the source toggles without user input.
                _vehicleSelection.cb_Profile.SelectedIndex = 0;
            }
            else if (_installationCenterData.selectedVehicle != null)
            {
                _vehicleSelection.cb_Profile.SelectedItem = _vehicleSelection.cb_Profile.Items
                    .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.Profile).FirstOrDefault(); ;
            }
        }

        /// <summary>
        /// Last step of the vehicle cascade. Unlike the other levels it doesn't call
        /// ClearAllComboBoxesUnder, because nothing lies below the profile.
        /// </summary>
        private void Cb_Profile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_skipEvent)
                return;

            // Clears every source toggle, detaches the test and disables both buttons before the
            // new profile's options are filled.
            HideSignalSources();
            // CAN mode resets to Silent on every profile change.
            _vehicleSelection.cb_CANMode.SelectedIndex = 0;

            ComboBox comboboxSender = (ComboBox)sender;
            ComboBoxListItem selectedItem = (ComboBoxListItem)comboboxSender.SelectedItem;
            // A null Value is allowed here and is handled when the vehicle is picked below.
            _comboProfileSelected = (Profile)selectedItem.Value;
            // More info is enabled as soon as a profile is chosen, while the burn button waits for
            // CanBurnSelectedProfile.
            _vehicleSelection.buttonMoreInfo.IsEnabled = true;
            _vehicleSelection.buttonMoreInfo.Background = BurnEnableColor;
            _vehicleSelection.buttonMoreInfo.BorderBrush = BurnEnableColor;

            // A profile item with a null value comes from a vehicle with no CAN profiles, so the
            // first vehicle is used. Otherwise the vehicle that owns the profile id is used.
            VehicleInfo vehicleSelection = _comboProfileSelected == null ? _vehicleSelected[0] : _vehicleSelected
                .Where(x => x.canProfiles.Contains(_comboProfileSelected.vehicleSignalsProfileID)).FirstOrDefault();

            
            // If no vehicle in the list owns the profile id, vehicleSelection is null when it is
            // passed on.
            _selectedProfile =  new SelectedProfile(vehicleSelection, _comboProfileSelected, _canMessagesList);

            // SetSelectedVehicle reads every vehicle combo's SelectedItem, so all the levels above
            // must have a selection by now.
            SetSelectedVehicle();

            bool hasAnyInfo = false;

            Image manufacturerImage = new Image();
            if (!String.IsNullOrEmpty(_manufacturerSelected.ManufacturerLogoPath))
            {
                manufacturerImage.Source = new BitmapImage(new Uri(_manufacturerSelected.ManufacturerLogoPath));
                manufacturerImage.Height = 100;
            }

            if (!string.IsNullOrEmpty(_selectedProfile.SelectedProfileInfo?.profileDescription))
            {
                hasAnyInfo = true;
            }
            if (!string.IsNullOrEmpty(_selectedProfile.SelectedProfileInfo?.CanWiresDescription))
            {
                hasAnyInfo = true;
            }
            if (!string.IsNullOrEmpty(_selectedProfile.SelectedProfileInfo?.signalcommunicationbustype.signalCommunicationBusName))
            {
                hasAnyInfo = true;
            }
            if (!string.IsNullOrEmpty(_selectedProfile.SelectedProfileInfo?.canBaudrate.baudRate.ToString()))
            {
                hasAnyInfo = true;
            }

            {
                if (!String.IsNullOrEmpty(_selectedProfile.SelectedVehicleInfo?.vehiclePictureGeneralPath))
                {
                    Image vehicleImage = new Image();
                    vehicleImage.Source = new BitmapImage(new Uri(_selectedProfile.SelectedVehicleInfo.vehiclePictureGeneralPath));
                    vehicleImage.Height = 100;
                }


                if (_selectedProfile.SelectedProfileInfo?.profilePictures.Length > 0)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        for (int j = 0; j < _selectedProfile.SelectedProfileInfo.profilePictures.Length; j++)
                        {
                            Image image = new Image();
                            image.Source = new BitmapImage(new Uri(_selectedProfile.SelectedProfileInfo.profilePictures[j].pictureURL));
                            image.Height = 100;
                        }
                    }
                }
            }

            // Fills the source toggles from the new profile's supported sources.
            FillSignalsComboBoxes();
            // Resetting the caption to BurnProfile means the source rows are hidden again on the
            // next entry unless a new burn happens first.
            _vehicleSelection.buttonBurnProfile.Content = Application.Current.FindResource("BurnProfile").ToString();
            CanBurnSelectedProfile();
        }

        /// <summary>
        /// ProductionYear is parsed from the combo item's text, so ComboBoxListItem.ToString must
        /// return the year text.
        /// </summary>
        private void SetSelectedVehicle()
        {
            // Values are copied as the items' ToString text, so EngineType, Trim and the others
            // hold the displayed labels that the handlers later compare with each item's Text.
            SelectedVehicle selected = new SelectedVehicle() { ManufacturerName = _manufacturerSelected.ManufacturerName, VehicleModelName = _selectedProfile.SelectedVehicleInfo.modelName,
                ProductionYear = Convert.ToInt32(_vehicleSelection.cb_ProductionYear.SelectedItem.ToString()), EngineType = _vehicleSelection.cb_engineType.SelectedItem.ToString(),
                EngineCapacity = _vehicleSelection.cb_EngineCapacity.SelectedItem.ToString(), ProductionCountry = _vehicleSelection.cb_ProductionCountry.SelectedItem.ToString(),
                Trim = _vehicleSelection.cb_Trim.SelectedItem.ToString(), Profile = _vehicleSelection.cb_Profile.SelectedItem.ToString()};

            // Stored in the shared installation data, where the combo handlers read it to restore
            // these choices on a later entry and More info serializes it.
            _installationCenterData.selectedVehicle = selected;
        }

        /// <summary>
        /// Loads the manufacturers with their models and the engine type list in one request, then
        /// fills the first combo.
        /// </summary>
        private void FillManufacturerCombobox()
        {
            
            List<VehicleManufacturerAndModelsModel> vehicleManufacturerAndModels = new List<VehicleManufacturerAndModelsModel>();
            RequestStatus_e result = _vehicleSelectionTool.GetManufacturersAndModels(out vehicleManufacturerAndModels, out _engineTypesList);

            if (result == RequestStatus_e.OK)
            {
                try
                {
                    // Sorted by name. An exception while building the list is logged, and the
                    // combo is left without a new item source.
                    foreach (var item in vehicleManufacturerAndModels.OrderBy(n => n.Manufacturer.ManufacturerName))
                    {
                        string manufacturerName = item.Manufacturer.ManufacturerName;
                        _manufacturerList.Add(new ComboBoxListItem(manufacturerName, item));
                    }
                    _vehicleSelection.cb_Manufacturer.ItemsSource = _manufacturerList;
                }
                catch (Exception ex)
                {
                    SimpleLogger.Log.ToFile(ex.ToString());
                }
            }
            else
            {
                // On a failed request all levels below the manufacturer are cleared and the
                // numeric error code is shown.
                ClearAllComboBoxesUnder(VehicleSelectionComboBox_e.Manufacturer);

                MessageBox.Show(string.Format(FindResource("GeneralError").ToString(), (int)result),
                    FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // With exactly one manufacturer, it is selected and locked. Otherwise the vehicle
            // chosen earlier is reselected by name, which starts the cascade of handlers.
            if (vehicleManufacturerAndModels.Count == 1)
            {
                _vehicleSelection.cb_Manufacturer.SelectedIndex = 0;
                _vehicleSelection.cb_Manufacturer.IsReadOnly = true;
            }
            else
            {
                if (_installationCenterData.selectedVehicle != null)
                {
                    _vehicleSelection.cb_Manufacturer.SelectedItem = _vehicleSelection.cb_Manufacturer.Items
                        .Cast<ComboBoxListItem>().Where(x => x.Text == _installationCenterData.selectedVehicle.ManufacturerName).FirstOrDefault(); ;
                }
            }
        }

        /// <summary>
        /// Fills each source row from the sources the profile supports. Aux and AuxInvert are shown
        /// as one "Aux" option, and Analog and AnalogInvert as "Analog". When only one option
        /// remains, the option text is passed instead of an index so it gets preselected.
        /// </summary>
        private void FillSignalsComboBoxes()
        {
            Signal vehicleSpeedSignal = _selectedProfile.Signals
                .Where(x => x.SignalType == SignalType_e.VehicleSpeed).FirstOrDefault();
            if (vehicleSpeedSignal != null)
            {
                // indexFound is an object because EnableOptions gets either an int index or, with
                // a single option, the option text.
                object indexFound = -1;
                List<string> comboItems = new List<string>();
                indexFound = -1;
                comboItems.Clear();
                foreach (var supportedSource in vehicleSpeedSignal.SupportedSources.Where(x => x != SignalSource_e.Aux && x != SignalSource_e.AuxInvert).ToList())
                {
                    // Each option is the localized resource text for the enum's name.
                    comboItems.Add(FindResource(supportedSource.ToString()).ToString());
                    if (vehicleSpeedSignal.SelectedSource == supportedSource)
                    {
                        // FindIndex gives the position of the option just added, for example 0 for
                        // the first supported source.
                        indexFound = comboItems.FindIndex(x => x == FindResource(supportedSource.ToString()).ToString());
                    }
                }

                // The Analog option is offered only when "vss" is not in FeaturesDenied.
                bool hasAnaloSpeed = !_installationCenterData.FeaturesDenied.Contains("vss");
                if (hasAnaloSpeed)
                {
                    comboItems.Add(FindResource("Analog").ToString());
                    if (vehicleSpeedSignal.SelectedSource == SignalSource_e.Analog ||
                            vehicleSpeedSignal.SelectedSource == SignalSource_e.AnalogInvert)
                    {
                        indexFound = comboItems.FindIndex(x => x == FindResource("Analog").ToString());
                    }
                }

                // With no option for speed, an error is shown and the method returns before the
                // other signals are filled.
                if (comboItems.Count == 0)
                {
                    MessageBox.Show(Window.GetWindow(this), FindResource("SelectedVehicleNotSupportedByME8").ToString(), FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else if (comboItems.Count == 1)
                {
                    indexFound = comboItems[0];
                }

                // Every option is disabled first, so that only the ones in comboItems end up
                // enabled.
                _vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                _vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
            }

            foreach (var signal in _selectedProfile.Signals.Where(x => x.SignalType != SignalType_e.VehicleSpeed))
            {

                object indexFound = -1;
                List<string> comboItems = new List<string>();
                indexFound = -1;
                comboItems.Clear();
                foreach (var supportedSource in signal.SupportedSources.Where(x => x != SignalSource_e.Aux && x != SignalSource_e.AuxInvert).ToList())
                {
                    comboItems.Add(FindResource(supportedSource.ToString()).ToString());
                    if (signal.SelectedSource == supportedSource)
                    {
                        indexFound = comboItems.FindIndex(x => x == FindResource(supportedSource.ToString()).ToString());
                    }
                }

                // Aux is added once for a signal that supports Aux or AuxInvert, and a selected
                // AuxInvert is shown as Aux.
                bool hasAuxSignal = signal.SupportedSources.Any(x=> x == SignalSource_e.Aux || x == SignalSource_e.AuxInvert);
                if (hasAuxSignal)
                {
                    comboItems.Add(FindResource("Aux").ToString());
                    if (signal.SelectedSource == SignalSource_e.Aux ||
                            signal.SelectedSource == SignalSource_e.AuxInvert)
                    {
                        indexFound = comboItems.FindIndex(x => x == FindResource("Aux").ToString());
                    }
                }

                if (comboItems.Count == 1)
                {
                    indexFound = comboItems[0];
                }

                // Signal types without a case here get no toggle update.
                switch (signal.SignalType)
                {
                    case SignalType_e.Turn_Indicator_Right:
                        _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.Turn_Indicator_Left:
                        _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.Brake:
                        _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.HighBeamOn:
                        _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.WipersOn:
                        _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.ReverseGear:
                        _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.CruiseControl:
                        _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                    case SignalType_e.AcceleratorPedalPressed:
                        _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
                        _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().EnableOptions(comboItems, indexFound);
                        break;
                }

            }

            // When a blinker can only use Aux, both blinkers are forced to Aux, and Aux is
            // disabled for brake, high beam and wipers because the AUX wire is already taken.
            if (_vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString() &&
                _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Count == 1
                ||
                _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString() &&
                _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Count == 1)
            {
                _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(FindResource("Aux").ToString());
                _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(FindResource("Aux").ToString());

                _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableOption(FindResource("Aux").ToString());
                _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableOption(FindResource("Aux").ToString());
                _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableOption(FindResource("Aux").ToString());
            }

            // Labels and toggles are made visible for every row, whether or not the profile has
            // that signal.
            _vehicleSelection.lbl_Speed.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_LeftBlinker.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_RightBlinker.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_Brake.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_HighBeam.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_Wipers.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_Reverse.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_CruiseControl.Visibility = Visibility.Visible;
            _vehicleSelection.lbl_AcceleratorPedal.Visibility = Visibility.Visible;

            _vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
            _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the labels, toggles, VSS box and polarity switches with Hidden, which keeps their
        /// layout space, and disables every option so that no old choice stays selectable. Each
        /// control is null-checked before use.
        /// </summary>
        private void HideSignalsSourceSelection()
        {
            _vehicleSelection.lbl_Speed.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_LeftBlinker.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_RightBlinker.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_Brake.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_HighBeam.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_Wipers.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_Reverse.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_CruiseControl.Visibility = Visibility.Hidden;
            _vehicleSelection.lbl_AcceleratorPedal.Visibility = Visibility.Hidden;

            if (_vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            // This block checks the speed toggle, but hides and clears the brake toggle.
            if (_vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().Visibility = Visibility.Hidden;
                _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().DisableAllOption();
            }

            if (_vehicleSelection.containerTogglesSpeed.Children.OfType<Border>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesSpeed.Children.OfType<Border>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesBrake.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesBrake.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesWipers.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesWipers.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesReverse.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesReverse.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }

            if (_vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_ToggleSwitch>().FirstOrDefault() != null)
            {
                _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Only the Enabled state counts as on; any other state returns false.
        /// </summary>
        private bool IsSignalOn(SignalState_e signalStatus)
        {
            if (signalStatus == SignalState_e.Enabled)
                return true;

            return false;
        }

        /// <summary>
        /// Burn requires a source on speed, both blinkers, high beam, brake and wipers, plus a
        /// valid VSS when speed is Analog. Reverse, cruise control and the pedal are optional. Any
        /// change hides the signal test, because the burned settings no longer match.
        /// </summary>
        private bool CanBurnSelectedProfile()
        {
            bool result = true;

            if (_vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                result = false;

            // Compared with the literal Analog, the same text SourceSpeed_SelectionChanged uses to
            // show the VSS box. Example: "500" and "50000" pass, "499", "50001" and "abc" fail,
            // and an empty box fails TryParse.
            if (_vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Analog")
            {
                var speedTextBox = _vehicleSelection.containerTogglesSpeed.Children.OfType<Border>().FirstOrDefault();
                var textValue = ((WatermarkTextBox)speedTextBox.Child).Text;
                if (int.TryParse(textValue, out int intValue))
                {
                    if (intValue < 500 || intValue > 50_000)
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }

            if (_vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                result = false;
            if (_vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                result = false;
            if (_vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                result = false;
            if (_vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                result = false;
            if (_vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                result = false;

            // The enabled state is set on both outcomes, but the colours are set only when
            // enabling.
            if (result)
            {
                _vehicleSelection.buttonBurnProfile.IsEnabled = true;
                _vehicleSelection.buttonBurnProfile.Background = BurnEnableColor;
                _vehicleSelection.buttonBurnProfile.BorderBrush = BurnEnableColor;
            }
            else
            {
                _vehicleSelection.buttonBurnProfile.IsEnabled = false;
            }

            HideSignalsTest();

            return result;
        }

        /// <summary>
        /// Keeps the AUX wire for the signal just set to Aux. Every other row on Aux is cleared and
        /// its polarity switch hidden. Then, for each of those rows, if exactly one entry of its
        /// OptionList is not the literal Aux, that entry is selected. Example: choosing Aux for
        /// brake while wipers are on Aux clears wipers, and if Digital is the only non-Aux entry
        /// for wipers, Digital is selected.
        /// </summary>
        private void ResetOtherComboBoxes(SignalType_e signal)
        {
            // Brake
            if (SignalType_e.Brake != signal)
            {
                if(_vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesBrake.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }

                if (_vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").ToList().Count == 1)
                {
                    var lastRemaining = _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").FirstOrDefault();
                    _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(lastRemaining);
                }
            }

            // HighBeam
            if (SignalType_e.HighBeamOn != signal)
            {
                if (_vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }

                if (_vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").ToList().Count == 1)
                {
                    var lastRemaining = _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").FirstOrDefault();
                    _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(lastRemaining);
                }
            }

            // Wipers
            if (SignalType_e.WipersOn != signal)
            {
                if (_vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesWipers.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }

                if (_vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").ToList().Count == 1)
                {
                    var lastRemaining = _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").FirstOrDefault();
                    _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(lastRemaining);
                }
            }

            //Reverse
            if (SignalType_e.ReverseGear != signal)
            {
                if (_vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesReverse.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }

                if (_vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").ToList().Count == 1)
                {
                    var lastRemaining = _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").FirstOrDefault();
                    _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(lastRemaining);
                }
            }

            //Cruise Ctrl
            if (SignalType_e.CruiseControl != signal)
            {
                if (_vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }

                if (_vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").ToList().Count == 1)
                {
                    var lastRemaining = _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").FirstOrDefault();
                    _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(lastRemaining);
                }
            }

            //AcceleratorPedalPressed
            if (SignalType_e.AcceleratorPedalPressed != signal)
            {
                if (_vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }

                if (_vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").ToList().Count == 1)
                {
                    var lastRemaining = _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().OptionList.Where(x => x != "Aux").FirstOrDefault();
                    _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(lastRemaining);
                }
            }

            // The blinkers are cleared together because their sources are mirrored, and only when
            // the new Aux signal is not itself a blinker.
            if (SignalType_e.Turn_Indicator_Right != signal && SignalType_e.Turn_Indicator_Left != signal)
            {
                if(_vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString() ||
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == FindResource("Aux").ToString())
                {
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;

                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            } 

            AutoSelectDefaultSignal(signal);
        }

        private void AutoSelectDefaultSignal(SignalType_e fromSource)
        {
            string lastOptionSelected = string.Empty;

            if (fromSource == SignalType_e.Brake)
            {
                lastOptionSelected = _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption;

                if (_vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                {
                }

                if (_vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == null)
                {
                } 
            }
            
        }


        /// <summary>
        /// Shows every test image dimmed to 0.3 opacity and speed as 0, and hides the test panel
        /// until a burn attaches the signal feed.
        /// </summary>
        private void InitializeSignalTest()
        {
            _vehicleSelection.testSpeed.textSignal.Content = "0";

            _vehicleSelection.testLeftBlinker.imageSignal.Source = new BitmapImage(new Uri(_leftBlinkerImage));
            _vehicleSelection.testLeftBlinker.imageSignal.Opacity = 0.3;

            _vehicleSelection.testRightBlinker.imageSignal.Source = new BitmapImage(new Uri(_rightBlinkerImage));
            _vehicleSelection.testRightBlinker.imageSignal.Opacity = 0.3;

            _vehicleSelection.testBrake.imageSignal.Source = new BitmapImage(new Uri(_brakeImage));
            _vehicleSelection.testBrake.imageSignal.Opacity = 0.3;

            _vehicleSelection.testHighBeam.imageSignal.Source = new BitmapImage(new Uri(_highBeamImage));
            _vehicleSelection.testHighBeam.imageSignal.Opacity = 0.3;

            _vehicleSelection.testWipers.imageSignal.Source = new BitmapImage(new Uri(_wipersImage));
            _vehicleSelection.testWipers.imageSignal.Opacity = 0.3;

            _vehicleSelection.testReverse.imageSignal.Source = new BitmapImage(new Uri(_reverseImage));
            _vehicleSelection.testReverse.imageSignal.Opacity = 0.3;

            _vehicleSelection.testCruiseControl.imageSignal.Source = new BitmapImage(new Uri(_cruiseControlImage));
            _vehicleSelection.testCruiseControl.imageSignal.Opacity = 0.3;

            _vehicleSelection.testAcceleratorPedal.imageSignal.Source = new BitmapImage(new Uri(_acceleratorPedalImage));
            _vehicleSelection.testAcceleratorPedal.imageSignal.Opacity = 0.3;
            
            _vehicleSelection.resetTestImage.Source = new BitmapImage(new Uri(_resetTestImage));
            _vehicleSelection.tableSignalTest.CellSpacing = 14;
            _vehicleSelection.containerSignalTest.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Creates one source toggle per signal row, the VSS text box, and one polarity switch for
        /// every row except speed, and wires their handlers. All rows share one option list of
        /// Digital, Aux and Disabled, while speed gets Digital, Analog and Disabled instead.
        /// </summary>
        private void InitializeSignalSources()
        {
            List<string> sources = new List<string>();
            sources.Add(FindResource("DIGITAL").ToString());//digital
            sources.Add(FindResource("Aux").ToString());
            sources.Add(FindResource("DISABLED").ToString());



            List<string> sources_vehicleSpeed = new List<string>();
            sources_vehicleSpeed.Add(FindResource("DIGITAL").ToString());
            sources_vehicleSpeed.Add(FindResource("Analog").ToString());
            sources_vehicleSpeed.Add(FindResource("DISABLED").ToString());

            // Building the toggles raises their selection events; _skipEvent stops the handlers
            // from running while _selectedProfile is still null.
            _skipEvent = true;
            UC_RadioToggleButton sourceSpeed = new UC_RadioToggleButton(sources_vehicleSpeed);
            sourceSpeed.Name = "SourceSpeed";
            sourceSpeed.OptionSelected += SourceSpeed_SelectionChanged;
            sourceSpeed.Height = 33;
            _vehicleSelection.containerTogglesSpeed.Children.Add(sourceSpeed);

            UC_RadioToggleButton sourceLeftBlinker = new UC_RadioToggleButton(sources);
            sourceLeftBlinker.OptionSelected += SourceLeftBlinker_SelectionChanged;
            sourceLeftBlinker.Name = "SourceLeftBlinker";
            sourceLeftBlinker.Height = 33;
            _vehicleSelection.containerTogglesLeftBlinker.Children.Add(sourceLeftBlinker);

            UC_RadioToggleButton sourceRightBlinker = new UC_RadioToggleButton(sources);
            sourceRightBlinker.OptionSelected += SourceRightBlinker_SelectionChanged;
            sourceRightBlinker.Name = "SourceRightBlinker";
            sourceRightBlinker.Height = 33;
            _vehicleSelection.containerTogglesRightBlinker.Children.Add(sourceRightBlinker);

            UC_RadioToggleButton sourceBreak = new UC_RadioToggleButton(sources);
            sourceBreak.OptionSelected += SourceBreak_SelectionChanged;
            sourceBreak.Name = "SourceBreak"; 
            sourceBreak.Height = 33;
            _vehicleSelection.containerTogglesBrake.Children.Add(sourceBreak);

            UC_RadioToggleButton sourceHighBeam = new UC_RadioToggleButton(sources);
            sourceHighBeam.OptionSelected += SourceHighBeam_SelectionChanged;
            sourceHighBeam.Name = "SourceHighBeam";
            sourceHighBeam.Height = 33;
            _vehicleSelection.containerTogglesHighBeam.Children.Add(sourceHighBeam);

            UC_RadioToggleButton sourceWipers = new UC_RadioToggleButton(sources);
            sourceWipers.OptionSelected += SourceWipers_SelectionChanged;
            sourceWipers.Name = "SourceWipers";
            sourceWipers.Height = 33;
            _vehicleSelection.containerTogglesWipers.Children.Add(sourceWipers);

            UC_RadioToggleButton sourceReverse = new UC_RadioToggleButton(sources);
            sourceReverse.OptionSelected += SourceReverse_SelectionChanged;
            sourceReverse.Name = "SourceReverse";
            sourceReverse.Height = 33;
            _vehicleSelection.containerTogglesReverse.Children.Add(sourceReverse);

            UC_RadioToggleButton sourceCruiseControl = new UC_RadioToggleButton(sources);
            sourceCruiseControl.OptionSelected += SourceCruiseControl_SelectionChanged;
            sourceCruiseControl.Name = "SourceCruiseControl";
            sourceCruiseControl.Height = 33;
            _vehicleSelection.containerTogglesCruiseControl.Children.Add(sourceCruiseControl);

            UC_RadioToggleButton sourceAcceleratorPedal = new UC_RadioToggleButton(sources);
            sourceAcceleratorPedal.OptionSelected += SourceAcceleratorPedal_SelectionChanged;
            sourceAcceleratorPedal.Name = "SourceAcceleratorPedal";
            sourceAcceleratorPedal.Height = 33;
            _vehicleSelection.containerTogglesAcceleratorPedal.Children.Add(sourceAcceleratorPedal);




            // BurnProfile, CanBurnSelectedProfile and SourceSpeed_SelectionChanged take the first
            // Border in the speed container as this box.
            Border border = new Border();
            border.Name = "analogSpeedBorder";
            border.Width = 58;
            border.Height = 33;
            border.BorderThickness = new Thickness(2);
            border.BorderBrush = BurnEnableColor;
            border.CornerRadius = new CornerRadius(5);
            border.Background = Brushes.Transparent;
            border.Margin = new Thickness(18, 0, 0, 0);
            border.Padding = new Thickness(3, 5, 3, 3);

            WatermarkTextBox textBoxAnalogSpeed = new WatermarkTextBox();
            textBoxAnalogSpeed.Name = "analogSpeedTextBox";
            textBoxAnalogSpeed.Watermark = "VSS";
            textBoxAnalogSpeed.BorderThickness = new Thickness(0);
            textBoxAnalogSpeed.Background = Brushes.Transparent;
            textBoxAnalogSpeed.Width = 58;
            textBoxAnalogSpeed.Height = 33;
            // Non-digit input is filtered while typing, and each change rechecks whether burning
            // is allowed.
            textBoxAnalogSpeed.PreviewTextInput += AnalogSpeedTextBox_PreviewTextInput;
            textBoxAnalogSpeed.TextChanged += AnalogSpeedTextBox_TextChanged;
            textBoxAnalogSpeed.VerticalAlignment = VerticalAlignment.Center;

            border.Child = textBoxAnalogSpeed;
            _vehicleSelection.containerTogglesSpeed.Children.Add(border);

            //toggle switches
            UC_ToggleSwitch toggleSwitch_leftBlinker = new UC_ToggleSwitch();
            toggleSwitch_leftBlinker.Name = "PolarityLeftBlinker";
            toggleSwitch_leftBlinker.Width = 58;
            toggleSwitch_leftBlinker.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_leftBlinker.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_leftBlinker.LeftContent = FindResource("AUX_LOW").ToString();
            // The blinker switches start toggled and locked, while the other rows' switches are
            // left unlocked. In the polarity handlers, toggled maps to Aux and untoggled to
            // AuxInvert.
            toggleSwitch_leftBlinker.Toggled = true;
            toggleSwitch_leftBlinker.IsLocked = true;
            toggleSwitch_leftBlinker.OptionToggle += ToggleSwitch_LeftBlinkerOptionToggle;
            _vehicleSelection.containerTogglesLeftBlinker.Children.Add(toggleSwitch_leftBlinker);


            UC_ToggleSwitch toggleSwitch_rightBlinker = new UC_ToggleSwitch();
            toggleSwitch_rightBlinker.Name = "PolarityRightBlinker";
            toggleSwitch_rightBlinker.Width = 58;
            toggleSwitch_rightBlinker.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_rightBlinker.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_rightBlinker.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_rightBlinker.Toggled = true;
            toggleSwitch_rightBlinker.IsLocked = true;
            toggleSwitch_rightBlinker.OptionToggle += ToggleSwitch_RightBlinkerOptionToggle;
            _vehicleSelection.containerTogglesRightBlinker.Children.Add(toggleSwitch_rightBlinker);


            UC_ToggleSwitch toggleSwitch_break = new UC_ToggleSwitch();
            toggleSwitch_break.Name = "PolarityBreak";
            toggleSwitch_break.Width = 58;
            toggleSwitch_break.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_break.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_break.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_break.OptionToggle += ToggleSwitch_BreakOptionToggle;
            _vehicleSelection.containerTogglesBrake.Children.Add(toggleSwitch_break);


            UC_ToggleSwitch toggleSwitch_highBeam = new UC_ToggleSwitch();
            toggleSwitch_highBeam.Name = "PolarityHighBeam";
            toggleSwitch_highBeam.Width = 58;
            toggleSwitch_highBeam.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_highBeam.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_highBeam.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_highBeam.OptionToggle += ToggleSwitch_HighBeamOptionToggle;
            _vehicleSelection.containerTogglesHighBeam.Children.Add(toggleSwitch_highBeam);


            UC_ToggleSwitch toggleSwitch_wipers = new UC_ToggleSwitch();
            toggleSwitch_wipers.Name = "PolarityWipers";
            toggleSwitch_wipers.Width = 58;
            toggleSwitch_wipers.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_wipers.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_wipers.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_wipers.OptionToggle += ToggleSwitch_WipersOptionToggle;
            _vehicleSelection.containerTogglesWipers.Children.Add(toggleSwitch_wipers);

            UC_ToggleSwitch toggleSwitch_reverse = new UC_ToggleSwitch();
            toggleSwitch_reverse.Name = "PolarityReverse";
            toggleSwitch_reverse.Width = 58;
            toggleSwitch_reverse.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_reverse.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_reverse.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_reverse.OptionToggle += ToggleSwitch_ReverseOptionToggle;
            _vehicleSelection.containerTogglesReverse.Children.Add(toggleSwitch_reverse);

            UC_ToggleSwitch toggleSwitch_acceleratorPedal = new UC_ToggleSwitch();
            toggleSwitch_acceleratorPedal.Name = "PolarityAcceleratorPedal";
            toggleSwitch_acceleratorPedal.Width = 58;
            toggleSwitch_acceleratorPedal.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_acceleratorPedal.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_acceleratorPedal.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_acceleratorPedal.OptionToggle += ToggleSwitch_AcceleratorPedalOptionToggle;
            _vehicleSelection.containerTogglesAcceleratorPedal.Children.Add(toggleSwitch_acceleratorPedal);

            UC_ToggleSwitch toggleSwitch_cruiseControl = new UC_ToggleSwitch();
            toggleSwitch_cruiseControl.Name = "PolarityCruiseControl";
            toggleSwitch_cruiseControl.Width = 58;
            toggleSwitch_cruiseControl.Margin = new Thickness(18, 0, 0, 0);
            toggleSwitch_cruiseControl.RightContent = FindResource("AUX_HIGH").ToString();
            toggleSwitch_cruiseControl.LeftContent = FindResource("AUX_LOW").ToString();
            toggleSwitch_cruiseControl.OptionToggle += ToggleSwitch_CruiseControlOptionToggle;
            _vehicleSelection.containerTogglesCruiseControl.Children.Add(toggleSwitch_cruiseControl);

            _skipEvent = false;
        }

        /// <summary>
        /// Every edit of the VSS box reruns the burn check, which also detaches any running signal
        /// test.
        /// </summary>
        private void AnalogSpeedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CanBurnSelectedProfile();
        }

        private void AnalogSpeedTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Rejects any non-digit keystroke. Pasted text does not go through PreviewTextInput,
            // so the burn checks still parse and range-check the value.
            e.Handled = Regex.IsMatch(e.Text, "[^0-9]+");
        }

        /// <summary>
        /// Polarity switch for wipers: toggled sets the signal to Aux and untoggled to AuxInvert,
        /// which SetHardwareFields writes as high or low polarity. Nothing changes unless the row's
        /// selected option is the literal Aux. The same pattern repeats for each row below.
        /// </summary>
        private void ToggleSwitch_WipersOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.WipersOn).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        private void ToggleSwitch_ReverseOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.ReverseGear).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        private void ToggleSwitch_CruiseControlOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.CruiseControl).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        private void ToggleSwitch_AcceleratorPedalOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.AcceleratorPedalPressed).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        private void ToggleSwitch_HighBeamOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.HighBeamOn).FirstOrDefault().SelectedSource = senderToggle.Toggled? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        private void ToggleSwitch_BreakOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Brake).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        /// <summary>
        /// Each blinker switch changes only its own side's signal, although the source toggles keep
        /// both blinkers on the same source.
        /// </summary>
        private void ToggleSwitch_RightBlinkerOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Turn_Indicator_Right).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        private void ToggleSwitch_LeftBlinkerOptionToggle(object sender, EventArgs e)
        {
            UC_ToggleSwitch senderToggle = sender as UC_ToggleSwitch;
            StackPanel parent = senderToggle.Parent as StackPanel;
            if (parent.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectedOption == "Aux")
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Turn_Indicator_Left).FirstOrDefault().SelectedSource = senderToggle.Toggled ? SignalSource_e.Aux : SignalSource_e.AuxInvert;
            }
        }

        /// <summary>
        /// The cases match the option text the toggles return. Any text not listed, including a
        /// localized label, maps to Disabled.
        /// </summary>
        private SignalSource_e GetSelectedSignalSource(string SelectedSource)
        {
            switch (SelectedSource)
            {
                case "Digital":
                    return SignalSource_e.Digital;
                case "Aux":
                    return SignalSource_e.Aux;
                case "Analog":
                    return SignalSource_e.Analog;
                case "Disable":
                default:
                    return SignalSource_e.Disabled;
            }
        }

        private void SourceSpeed_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = (UC_RadioToggleButton)sender;

            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.VehicleSpeed).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);

                // Analog shows the VSS box and its tooltip and refills the box from the vehicle's
                // stored analog VSS.
                if (senderToggle.SelectedOption == "Analog")
                {
                    Border border = _vehicleSelection.containerTogglesSpeed.Children.OfType<Border>().FirstOrDefault();
                    if(border != null)
                    {
                        border.Visibility = Visibility.Visible;
                        _vehicleSelection.imgVssTooltip.Visibility = Visibility.Visible;
                        WatermarkTextBox txt = (WatermarkTextBox)border.Child;
                        txt.Text = string.Empty;
                        // A stored VSS of 0 or less leaves the box empty, so the user has to enter
                        // a value.
                        if (_selectedProfile.SelectedVehicleInfo.speedAnalogVSS > 0)
                        {
                            txt.Text = _selectedProfile.SelectedVehicleInfo.speedAnalogVSS.ToString();
                        }
                    }
                }
                else
                {
                    // Any other source hides the box. Its text is kept but not read, since
                    // BurnProfile and CanBurnSelectedProfile use it only for an analog source.
                    _vehicleSelection.containerTogglesSpeed.Children.OfType<Border>().FirstOrDefault().Visibility = Visibility.Hidden;
                    _vehicleSelection.imgVssTooltip.Visibility = Visibility.Collapsed;
                }
            }

            CanBurnSelectedProfile();
        }

        /// <summary>
        /// Both blinker signals take the left toggle's source, and then the right toggle is set to
        /// match under _skipEvent.
        /// </summary>
        private void SourceLeftBlinker_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = (UC_RadioToggleButton)sender;

            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Turn_Indicator_Left).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Turn_Indicator_Right).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);

                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;

                    // Mirrors the same source onto the other blinker under _skipEvent so the
                    // handlers don't bounce back and forth. Both blinker signals were already set
                    // above.
                    _skipEvent = true;
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption("Aux");
                    _skipEvent = false;
                    
                    // Both polarity switches go back to toggled, so a new Aux choice starts with
                    // high polarity on both blinkers.
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;

                    // Frees the AUX wire from any other row.
                    ResetOtherComboBoxes(SignalType_e.Turn_Indicator_Left);
                }
                else
                {
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;

                    if (senderToggle.SelectedOption != null)
                    {
                        // A non-Aux choice is mirrored too, so both blinkers keep one source.
                        _skipEvent = true;
                        _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(senderToggle.SelectedOption);
                        _skipEvent = false;
                    }
                }
                
            }
            CanBurnSelectedProfile();
        }

        /// <summary>
        /// Mirrors the left blinker handler with the sides swapped.
        /// </summary>
        private void SourceRightBlinker_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = (UC_RadioToggleButton)sender;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Turn_Indicator_Left).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Turn_Indicator_Right).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);

                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;

                    _skipEvent = true;
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption("Aux");
                    _skipEvent = false;

                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;

                    ResetOtherComboBoxes(SignalType_e.Turn_Indicator_Right);
                }
                else
                {
                    _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                    _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;

                    //if we selected a signal other than Aux
                    if (senderToggle.SelectedOption != null)
                    {
                        _skipEvent = true;
                        _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(senderToggle.SelectedOption);
                        _skipEvent = false;
                    }
                }
            }
            CanBurnSelectedProfile();
        }

        /// <summary>
        /// The brake, high beam, wipers, reverse, cruise control and pedal handlers share this
        /// pattern. Each stores the source, and for Aux it shows the polarity switch, resets it to
        /// toggled and frees the AUX wire from the other rows; any other source hides the switch.
        /// </summary>
        private void SourceBreak_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = sender as UC_RadioToggleButton;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.Brake).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesBrake.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesBrake.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    ResetOtherComboBoxes(SignalType_e.Brake);
                }

                else
                {
                    _vehicleSelection.containerTogglesBrake.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            }
            CanBurnSelectedProfile();
        }

        private void SourceHighBeam_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = sender as UC_RadioToggleButton;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.HighBeamOn).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    ResetOtherComboBoxes(SignalType_e.HighBeamOn);
                }
                else
                {
                    _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            }
            CanBurnSelectedProfile();
        }

        private void SourceWipers_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = sender as UC_RadioToggleButton;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x=>x.SignalType == SignalType_e.WipersOn).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesWipers.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesWipers.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    ResetOtherComboBoxes(SignalType_e.WipersOn);
                }
                else
                {
                    _vehicleSelection.containerTogglesWipers.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            }
            CanBurnSelectedProfile();
        }

        private void SourceReverse_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = sender as UC_RadioToggleButton;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.ReverseGear).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesReverse.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesReverse.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    ResetOtherComboBoxes(SignalType_e.ReverseGear);
                }
                else
                {
                    _vehicleSelection.containerTogglesReverse.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            }
            CanBurnSelectedProfile();
        }

        private void SourceCruiseControl_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = sender as UC_RadioToggleButton;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.CruiseControl).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    ResetOtherComboBoxes(SignalType_e.CruiseControl);
                }
                else
                {
                    _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            }
            CanBurnSelectedProfile();
        }

        private void SourceAcceleratorPedal_SelectionChanged(object sender, EventArgs e)
        {
            if (_skipEvent)
                return;

            UC_RadioToggleButton senderToggle = sender as UC_RadioToggleButton;
            if (senderToggle.SelectedOption != null)
            {
                _selectedProfile.Signals.Where(x => x.SignalType == SignalType_e.AcceleratorPedalPressed).FirstOrDefault().SelectedSource = GetSelectedSignalSource(senderToggle.SelectedOption);
                if (senderToggle.SelectedOption == "Aux")
                {
                    _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Visible;
                    _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Toggled = true;
                    ResetOtherComboBoxes(SignalType_e.AcceleratorPedalPressed);
                }
                else
                {
                    _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_ToggleSwitch>().FirstOrDefault().Visibility = Visibility.Hidden;
                }
            }
            CanBurnSelectedProfile();
        }

        /// <summary>
        /// Restarts counting by clearing the start flag, and attaches only when no attachment is
        /// active, so pressing it during a running test only resets the flag.
        /// </summary>
        private void buttonResetTest_Click(object sender, RoutedEventArgs e)
        {
            _signalTestStarted = null;

            if (!_mtSeeQAttach.IsAttached)
            {
                TAPI_result_e ret = _mtSeeQAttach.AttachToSignals(new MT_SeeQAttach.callback_GetSignals(GetSignals));
            }
        }

        /// <summary>
        /// Full reset of the signal part, used when a vehicle level or the profile changes: it
        /// detaches the test, invalidates Next, hides the test panel, clears every source toggle
        /// and disables both buttons. HideSignalsTest does only the first three of these.
        /// </summary>
        private void HideSignalSources()
        {
            if (_mtSeeQAttach.IsAttached)
            {
                TAPI_result_e ret = _mtSeeQAttach.Detach(false);
            }
            
            IsNextValidated = false;
            _vehicleSelection.containerSignalTest.Visibility = Visibility.Hidden;
            
            _vehicleSelection.containerTogglesSpeed.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesLeftBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesRightBlinker.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesHighBeam.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesBrake.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesWipers.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesReverse.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesCruiseControl.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);
            _vehicleSelection.containerTogglesAcceleratorPedal.Children.OfType<UC_RadioToggleButton>().FirstOrDefault().SelectOption(-1);


            _vehicleSelection.buttonBurnProfile.IsEnabled = false;
            _vehicleSelection.buttonMoreInfo.IsEnabled = false;
        }

        /// <summary>
        /// Used by CanBurnSelectedProfile so that any source change stops a running test. Unlike
        /// HideSignalSources, it leaves the toggles and buttons alone.
        /// </summary>
        private void HideSignalsTest()
        {
            if (_mtSeeQAttach.IsAttached)
            {
                TAPI_result_e ret = _mtSeeQAttach.Detach(false);
            }
            
            IsNextValidated = false;
            _vehicleSelection.containerSignalTest.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Setting Text and clearing ItemsSource raise SelectionChanged; the _skipEvent flag stops
        /// those handlers from rebuilding the lists being cleared. ItemsSource must be set to null
        /// before Items.Clear, because Items cannot be changed while ItemsSource is bound.
        /// </summary>
        private void ClearTextWithoutFiringEvent(ComboBox combo, string txt)
        {
            // _skipEvent is not restored in a finally block, so an exception here leaves every
            // selection handler switched off.
            _skipEvent = true;
            combo.Text = txt;
            combo.ItemsSource = null;
            combo.Items.Clear();
            _skipEvent = false;
        }

        /// <summary>
        /// Clears the cascade of vehicle combo boxes below the given level. The early returns
        /// depend on the order Profile, Trim, ProductionCountry, EngineCapacity, EngineType,
        /// ProductionYear, CarModel, so passing CarModel clears everything from Profile up to
        /// ProductionYear and keeps CarModel and Manufacturer. Reordering these blocks changes
        /// which levels survive.
        /// </summary>
        private void ClearAllComboBoxesUnder(VehicleSelectionComboBox_e VehicleSelectionComboBox_e)
        {


            // Next is invalidated for every level, Profile included.
            IsNextValidated = false;

            // Changing the profile leaves every vehicle combo in place; only the signal source
            // rows are reset elsewhere.
            if (VehicleSelectionComboBox_e.Profile == VehicleSelectionComboBox_e)
                return;

            // Every level above Profile invalidates the signal source choices, so they are hidden
            // before the lists are emptied.
            HideSignalsSourceSelection();

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_Profile, string.Empty);
            _profileList.Clear();


            if (VehicleSelectionComboBox_e.Trim == VehicleSelectionComboBox_e)
                return;

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_Trim, string.Empty);
            _trimList.Clear();

            if (VehicleSelectionComboBox_e.ProductionCountry == VehicleSelectionComboBox_e)
                return;

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_ProductionCountry, string.Empty);
            _productionCountryList.Clear();

            if (VehicleSelectionComboBox_e.EngineCapacity == VehicleSelectionComboBox_e)
                return;

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_EngineCapacity, string.Empty);
            _engineCapacityList.Clear();

            if (VehicleSelectionComboBox_e.EngineType == VehicleSelectionComboBox_e)
                return;

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_engineType, string.Empty);
            _engineTypeList.Clear();

            if (VehicleSelectionComboBox_e.ProductionYear == VehicleSelectionComboBox_e)
                return;

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_ProductionYear, string.Empty);
            _yearList.Clear();

            if (VehicleSelectionComboBox_e.CarModel == VehicleSelectionComboBox_e)
                return;

            ClearTextWithoutFiringEvent(_vehicleSelection.cb_CarModel, string.Empty);
            _carModelList.Clear();

            // Manufacturer is the last level, and the manufacturer combo itself is never cleared
            // here.
            if (VehicleSelectionComboBox_e.Manufacturer == VehicleSelectionComboBox_e)
                return;
        }

        #endregion

    }
}
