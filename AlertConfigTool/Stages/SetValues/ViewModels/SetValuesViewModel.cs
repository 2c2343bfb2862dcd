/*
 * Drives the set-values stage of a staged workflow. It owns the SetValuesModel, wraps its settings
 * in view models for the screen, and tracks whether anything changed since the last load or burn.
 * On entry it loads the model, rebuilds the wrappers and subscribes change handlers. Each handler
 * swaps one section's icon through GetCheckImg, which also records that a change exists and
 * recomputes BurnEnabled from that flag and the vehicle info's CanBurn. Burn and ReLoad go back to
 * the model, and then ResetChangesIcon restores every icon and clears the flag.
 */
using Apps;
using Apps.MVVM;
using Apps.SharedStages.ConnectToSeeQ.Models;
using AlertConfig.Stages.SetValues.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SOLSANEX.SharedModels;

namespace AlertConfig.Stages.SetValues.ViewModels
{
    public class SetValuesViewModel : StageTemplate
    {
        /// <summary>
        /// Buttons start hidden and become visible only between OnEntry and OnLeave.
        /// </summary>
        private Visibility _buttonsVisibility = Visibility.Collapsed;
        private Visibility _ihcOutputVisibility;
        private Visibility _ihcNormalVisibility;
        private bool _burnEnabled = false;
        private ImageSource _imgHMW, _imgIHC, _imgFCW, _imgBlinkRem, _imgLDW, _imgSLI, _imgVolGeneral, _imgVolLDW, _imgVolHMW, _imgPilot, _imgPower, _imgMuteByAux, _imgVirtualBumper, _imgVehicleInfo;
        /// <summary>
        /// Becomes true once any watched setting changes after the last reset; BurnEnabled requires
        /// it.
        /// </summary>
        private bool _changes;
        public SetValuesModel SetValues { get; set; }
        public RangeFeatureViewModel Volume { get; set; }
        public RangeFeatureViewModel VolumeLDW { get; set; }
        public RangeFeatureViewModel VolumeHMW { get; set; }
        public RangeFeatureViewModel FCWSensitivity { get; set; }
        public RangeFeatureViewModel LDWSensitivity { get; set; }
        public RangeFeatureViewModel SLIValue { get; set; }
        public RangeFeatureViewModel BlinkerRem { get; set; }
        public HMWFeatureViewModel HMWSensitivity { get; set; }
        public RangeFeatureViewModel VirtualBumper { get; set; }
        /// <summary>
        /// This constructor passes an empty title and null data; it leaves SetValues null and wires
        /// no events.
        /// </summary>
        public SetValuesViewModel() : base("", null) { }

        public SetValuesViewModel(string title, InstallationCenterData installationCenterData, ConnectToSeeQModel connectToSeeQ) : base(title, installationCenterData)
        {
            _buttonsVisibility = Visibility.Collapsed;
            _burnEnabled = false;
            // This runs before SetValues exists. That works only because GetCheckImg(false)
            // short-circuits the && and never reaches SetValues.VehicleInfo; passing true here
            // would throw.
            ResetChangesIcon();
            AlwaysEnable = true;
            // The model receives the stage report and the connection model, and its message,
            // last-write and next-validated events are routed to the Model_ handlers.
            this.SetValues = new SetValuesModel(_stageReport, installationCenterData, connectToSeeQ);
            SetValues.MessageEvent += new MessageDelegate(Model_Message);
            SetValues.LastWriteChangedEvent += new LastWriteChangedDelegate(Model_LastWriteChangedEvent);
            SetValues.IsNextValidatedEvent += new IsNextValidatedDelegate(Model_IsNextValidatedEvent);
            
            // These are subscribed at construction, so panel visibility and BurnEnabled follow the
            // model even before the stage is entered.
            this.SetValues.IHCOutput.PropertyChanged += new PropertyChangedEventHandler(IHCOutput_PropertyChanged);
            this.SetValues.VehicleInfo.PropertyChanged += new PropertyChangedEventHandler(VehicleInfo_PropertyChanged);
        }

        void VehicleInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A vehicle info edit can change CanBurn, so BurnEnabled is recomputed here without
            // setting the change flag.
            BurnEnabled = _changes && this.SetValues.VehicleInfo.CanBurn();
        }

        void IHCOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Usage matters here. "output" shows the output panel, "IHC" or "none" shows the
            // normal panel, and IHC activation is editable only for "IHC". Any other value hides
            // both panels.
            if (e.PropertyName == "Usage")
            {
                IHCOutputVisibility = SetValues.IHCOutput.Usage == "output" ? Visibility.Visible : Visibility.Collapsed;
                IHCNormalVisibility = (SetValues.IHCOutput.Usage == "IHC" || SetValues.IHCOutput.Usage == "none") ? Visibility.Visible : Visibility.Collapsed;
                SetValues.IHCActivation.IsEnabled = SetValues.IHCOutput.Usage == "IHC"; 
            }
        }

        /// <summary>
        /// Builds a warning that is not yet in the collection; the caller adds it with
        /// AddNewWarning. Its choices are the warnings available at this moment, as a list that
        /// does not follow later changes.
        /// </summary>
        public IHCOutputWarningModel GetNewWarning()
        {
            var newWarning = new IHCOutputWarningModel(0, 0, 0)
            {
                AvailableWarnings = SetValues.IHCOutput.GetAvailableWarnings()
            };

            return newWarning;
        }
        public void AddNewWarning(IHCOutputWarningModel warning)
        {
            this.SetValues.IHCOutput.Warnings.Add(warning);
        }

        public void DeleteWarning(IHCOutputWarningModel warning)
        {
            // Removes the warning only after a Yes answer. The IHC handler ignores its arguments,
            // so it is called with nulls to mark the IHC section as changed and to refresh
            // BurnEnabled.
            if(Model_Message(FindResource("AreYouSure"), FindResource("DeleteAlert"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.None) == MessageBoxResult.Yes)
            {
                this.SetValues.IHCOutput.Warnings.Remove(warning);
                IHC_PropertyChanged(null, null);
            }
        }

        public ICommand BurnCommand
        {
            // Each read creates a new RelayCommand, and the command parameter is ignored.
            get { return new RelayCommand((param) => Burn()); }
        }

        public ICommand ReLoadCommand
        {
            get { return new RelayCommand((param) => ReLoad()); }
        }

        void Burn()
        {
            // After the model burns, every icon returns to the unchanged image, and _changes and
            // BurnEnabled become false.
            SetValues.Burn();
            ResetChangesIcon();
        }

        void ReLoad()
        {
            // Edits are discarded only after a Yes answer; the icons and the change flag are reset
            // after the reload, so the reloaded values count as unchanged.
            if (MessageBox.Show(FindResource("ReloadMsgConfig").ToString(), FindResource("ReloadConfig").ToString(), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Load();
                ResetChangesIcon();
            }
        }
        void Load()
        {
            // The model must load first because each wrapper below is built from the current
            // setting objects; the HMW wrapper takes both the main model and the Rep model.
            SetValues.Load();

            Volume               = new RangeFeatureViewModel(SetValues.Volume);
            VolumeHMW            = new RangeFeatureViewModel(SetValues.VolumeHMW);
            VolumeLDW            = new RangeFeatureViewModel(SetValues.VolumeLDW);
            FCWSensitivity     = new RangeFeatureViewModel(SetValues.FCWSensitivity);
            LDWSensitivity     = new RangeFeatureViewModel(SetValues.LDWSensitivity);
            SLIValue= new RangeFeatureViewModel(SetValues.SLIValue);
            BlinkerRem         = new RangeFeatureViewModel(SetValues.BlinkerRem);
            HMWSensitivity     = new HMWFeatureViewModel(SetValues.HMWSensitivity, SetValues.HMWSensitivityRep);
            VirtualBumper      = new RangeFeatureViewModel(SetValues.VirtualBumper);

            // The wrapper properties are plain auto-properties, so the view learns of the new
            // instances only through these notifications.
            OnPropertyChanged("Volume");
            OnPropertyChanged("VolumeHMW");
            OnPropertyChanged("VolumeLDW");
            OnPropertyChanged("FCWSensitivity");
            OnPropertyChanged("LDWSensitivity");
            OnPropertyChanged("SLIValue");
            OnPropertyChanged("BlinkerRem");
            OnPropertyChanged("HMWSensitivity");
            OnPropertyChanged("VirtualBumper");
        }

        public Visibility ButtonsVisibility
        {
            get { return _buttonsVisibility; }
            set { SetField(ref _buttonsVisibility, value, "ButtonsVisibility"); }
        }

        public bool BurnEnabled
        {
            get { return _burnEnabled; }
            set { SetField(ref _burnEnabled, value, "BurnEnabled"); }
        }

        public Visibility IHCOutputVisibility
        {
            get { return _ihcOutputVisibility; }
            set { SetField(ref _ihcOutputVisibility, value, "IHCOutputVisibility"); }
        }

        public Visibility IHCNormalVisibility
        {
            get { return _ihcNormalVisibility; }
            set { SetField(ref _ihcNormalVisibility, value, "IHCNormalVisibility"); }
        }

        /// <summary>
        /// The order is: base entry, then load, then subscribe the icon handlers on the loaded
        /// setting objects, then show the buttons.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
            Load();
            PropertyChangedEvents();
            this.ButtonsVisibility = Visibility.Visible;
        }

        public override bool OnLeave()
        {
            // Hides the buttons, then returns the base's answer on whether leaving is allowed.
            this.ButtonsVisibility = Visibility.Collapsed;
            return base.OnLeave();
        }

        public override Guid StageTypeId
        {
            get
            {
                // Finds the stage type named "SetValues". FirstOrDefault yields Guid.Empty when no
                // such row exists, the same result as when the lookup tables are missing.
                if (_installationCenterData.LookupTables != null)
                    return _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "SetValues").Select(x => x.AppReportStageTypeId).FirstOrDefault();
                else
                    return Guid.Empty;
            }
        }

        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {

        }

        public ImageSource ImgHMW
        {
            get { return _imgHMW; }
            set { SetField(ref _imgHMW, value, "ImgHMW"); }
        }
        public ImageSource ImgIHC
        {
            get { return _imgIHC; }
            set { SetField(ref _imgIHC, value, "ImgIHC"); }
        }
        public ImageSource ImgFCW
        {
            get { return _imgFCW; }
            set { SetField(ref _imgFCW, value, "ImgFCW"); }
        }
        public ImageSource ImgBlinkRem
        {
            get { return _imgBlinkRem; }
            set { SetField(ref _imgBlinkRem, value, "ImgBlinkRem"); }
        }
        public ImageSource ImgLDW
        {
            get { return _imgLDW; }
            set { SetField(ref _imgLDW, value, "ImgLDW"); }
        }
        public ImageSource ImgSLI
        {
            get { return _imgSLI; }
            set { SetField(ref _imgSLI, value, "ImgSLI"); }
        }
        public ImageSource ImgVolGeneral
        {
            get { return _imgVolGeneral; }
            set { SetField(ref _imgVolGeneral, value, "ImgVolGeneral"); }
        }
        public ImageSource ImgVolLDW
        {
            get { return _imgVolLDW; }
            set { SetField(ref _imgVolLDW, value, "ImgVolLDW"); }
        }
        public ImageSource ImgVolHMW
        {
            get { return _imgVolHMW; }
            set { SetField(ref _imgVolHMW, value, "ImgVolHMW"); }
        }
        public ImageSource ImgPilot
        {
            get { return _imgPilot; }
            set { SetField(ref _imgPilot, value, "ImgPilot"); }
        }
        public ImageSource ImgPower
        {
            get { return _imgPower; }
            set { SetField(ref _imgPower, value, "ImgPower"); }
        }
        public ImageSource ImgMuteByAux
        {
            get { return _imgMuteByAux; }
            set { SetField(ref _imgMuteByAux, value, "ImgMuteByAux"); }
        }
        public ImageSource ImgVirtualBumper
        {
            get { return _imgVirtualBumper; }
            set { SetField(ref _imgVirtualBumper, value, "ImgVirtualBumper"); }
        }
        
        public ImageSource ImgVehicleInfo
        {
            get { return _imgVehicleInfo; }
            set { SetField(ref _imgVehicleInfo, value, "ImgVehicleInfo"); }
        }
        /// <summary>
        /// Each setting object raises PropertyChanged on edit, and its handler marks the matching
        /// icon. The HMW Rep model may be null and is subscribed only when present. IHC activation,
        /// output and on/off all feed one IHC icon, while LDW and SLI each share one icon between
        /// two models.
        /// </summary>
        private void PropertyChangedEvents()
        {
            SetValues.VehicleInfo.PropertyChanged += new PropertyChangedEventHandler(VehicleInfo_PropertyChanged_Icons);
            SetValues.HMWSensitivity.PropertyChanged += new PropertyChangedEventHandler(HMWSensitivity_PropertyChanged);
            if (SetValues.HMWSensitivityRep != null) SetValues.HMWSensitivityRep.PropertyChanged += new PropertyChangedEventHandler(HMWSensitivity_PropertyChanged);
            SetValues.IHCActivation.PropertyChanged += new PropertyChangedEventHandler(IHC_PropertyChanged);
            SetValues.IHCOutput.PropertyChanged += new PropertyChangedEventHandler(IHC_PropertyChanged);
            SetValues.IHCOnOff.PropertyChanged += new PropertyChangedEventHandler(IHC_PropertyChanged);
            SetValues.FCWSensitivity.PropertyChanged += new PropertyChangedEventHandler(FCWSensitivity_PropertyChanged);
            SetValues.BlinkerRem.PropertyChanged += new PropertyChangedEventHandler(BlinkerRem_PropertyChanged);
            SetValues.LDWActivation.PropertyChanged += new PropertyChangedEventHandler(LDW_PropertyChanged);
            SetValues.LDWSensitivity.PropertyChanged += new PropertyChangedEventHandler(LDW_PropertyChanged);
            SetValues.SLIAlert.PropertyChanged += new PropertyChangedEventHandler(SLI_PropertyChanged);
            SetValues.SLIValue.PropertyChanged += new PropertyChangedEventHandler(SLI_PropertyChanged);
            SetValues.Volume.PropertyChanged += new PropertyChangedEventHandler(Volume_PropertyChanged);
            SetValues.VolumeLDW.PropertyChanged += new PropertyChangedEventHandler(VolumeLDW_PropertyChanged);
            SetValues.VolumeHMW.PropertyChanged += new PropertyChangedEventHandler(VolumeHMW_PropertyChanged);
            SetValues.PilotMode.PropertyChanged += new PropertyChangedEventHandler(PilotMode_PropertyChanged);
            SetValues.Power.PropertyChanged += new PropertyChangedEventHandler(Power_PropertyChanged);
            SetValues.MuteByAux.PropertyChanged += new PropertyChangedEventHandler(MuteByAux_PropertyChanged);
            SetValues.VirtualBumper.PropertyChanged += new PropertyChangedEventHandler(VirtualBumper_PropertyChanged);
        }

        void VehicleInfo_PropertyChanged_Icons(object sender, PropertyChangedEventArgs e)
        {
            // An ISAEnabled change counts toward the SLI icon; any other vehicle info property
            // marks the vehicle info icon.
            if(e.PropertyName == "ISAEnabled")
                ImgSLI = GetCheckImg(true);
            else
                ImgVehicleInfo = GetCheckImg(true);
        }

        void VirtualBumper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgVirtualBumper = GetCheckImg(true);
        }

        void MuteByAux_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgMuteByAux = GetCheckImg(true);
        }

        void Power_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgPower = GetCheckImg(true);
        }

        void PilotMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgPilot = GetCheckImg(true);
        }

        void VolumeHMW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgVolHMW = GetCheckImg(true);
        }
        void VolumeLDW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgVolLDW = GetCheckImg(true);
        }
        void Volume_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgVolGeneral = GetCheckImg(true);
        }
        void SLI_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgSLI = GetCheckImg(true);
        }
        void LDW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgLDW = GetCheckImg(true);
        }
        void BlinkerRem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgBlinkRem = GetCheckImg(true);
        }
        void FCWSensitivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgFCW = GetCheckImg(true);
        }
        void HMWSensitivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgHMW = GetCheckImg(true);
        }
        /// <summary>
        /// The handler ignores sender and event data, which lets DeleteWarning call it directly
        /// with nulls.
        /// </summary>
        public void IHC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImgIHC = GetCheckImg(true);
        }

        /// <summary>
        /// Records check in _changes and recomputes BurnEnabled before building the image, so every
        /// caller also changes the burn state. The pack URI names the assembly by the ProductName
        /// read from this assembly's file version info. The check flag picks which of two image
        /// files under Images is loaded.
        /// </summary>
        BitmapImage GetCheckImg(bool check)
        {
            _changes = check;
            BurnEnabled = _changes && SetValues.VehicleInfo.CanBurn();
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetAssembly(typeof(SetValuesViewModel)).Location);
            var bitmap = new BitmapImage(new Uri("pack://application:,,,/" + versionInfo.ProductName + ";component/Images/group-17-copy-" + (check ? "8" : "7") + ".png", UriKind.RelativeOrAbsolute));
            return bitmap;
        }

        /// <summary>
        /// One image from GetCheckImg(false) is shared by all fourteen icons; that call also clears
        /// _changes and turns off BurnEnabled.
        /// </summary>
        void ResetChangesIcon()
        {
            var bitmap = GetCheckImg(false);
            ImgHMW = bitmap;
            ImgIHC = bitmap;
            ImgFCW = bitmap;
            ImgBlinkRem = bitmap;
            ImgLDW = bitmap;
            ImgSLI = bitmap;
            ImgVolGeneral = bitmap;
            ImgVolLDW = bitmap;
            ImgVolHMW = bitmap;
            ImgPilot = bitmap;
            ImgPower = bitmap;
            ImgMuteByAux = bitmap;
            ImgVirtualBumper = bitmap;
            ImgVehicleInfo = bitmap;
        }
    }
}
