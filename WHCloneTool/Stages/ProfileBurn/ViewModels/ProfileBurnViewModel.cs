/*
 * Runs the burn-profile stage. On entry it connects through a SeeQ connection model, and only
 * after a successful connection does it load the burn model's data. ProfileBurnModel and this
 * stage share one connection object, and the model's messages and validation events are forwarded
 * to the base stage. When the model's CanBurn turns true, a metadata window opens and the selected
 * vehicle is saved, reported and then cleared. When CanBurn turns false, that window hides. The
 * commands pass button presses to the burn model or finish the stage.
 */
namespace CloneTool.Stages.ProfileBurn.ViewModels
{
    using Apps;
    using Apps.MVVM;
    using Apps.SharedStages.ConnectToSeeQ.Models;
    using Apps.SharedStages.ConnectToSeeQ.ViewModels;
    using CloneTool.Stages.ProfileBurn.Models;
    using CloneTool.Stages.ProfileBurn.Views;
    using AlvoMex;
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class ProfileBurnViewModel : StageTemplate
    {
        public ProfileBurnModel ProfileBurnModel { get; set; }
       
        private readonly ToolCommunication _toolCommunication;
        private MetadataView _metadataView;
        /// <summary>
        /// Created once in the constructor and passed to ProfileBurnModel, so the stage and the
        /// model share one connection.
        /// </summary>
        private ConnectToSeeQModel _connectToSeeQ = null;

        /// <summary>
        /// These start as not connected and are kept as two opposite bindable flags, which lets the
        /// XAML bind to either one without a converter.
        /// </summary>
        private bool _notConnected;
        private bool _connected;

        public bool NotConnected { get { return _notConnected; } set { base.SetField<bool>(ref _notConnected, value, "NotConnected"); } }
        public bool Connected { get { return _connected; } set { base.SetField<bool>(ref _connected, value, "Connected"); } }

        public ProfileBurnViewModel(string title, InstallationCenterData installationCenterData, ToolCommunication toolCommunication): base(title, installationCenterData)
        {
            _metadataView = new MetadataView();
            this._notConnected = true;
            this._connected = false;
            this._metadataView.DataContext = this;
            // The main window is disabled while the metadata window is visible, which makes that
            // window behave modally without using ShowDialog.
            this._metadataView.IsVisibleChanged += _metadataView_IsVisibleChanged;
            this.AlwaysEnable = true;
            this._toolCommunication = toolCommunication;
            if (this._connectToSeeQ == null)
            {
                this._connectToSeeQ = new ConnectToSeeQModel(false, this._stageReport, AlvoMex.InstallationCenterApp_e.WHCloneTool, this._installationCenterData, true);
            }
            this.ProfileBurnModel = new ProfileBurnModel(this._stageReport, installationCenterData, this._connectToSeeQ);
            this.ProfileBurnModel.MessageEvent += base.Model_Message;
            this.ProfileBurnModel.LastWriteChangedEvent += base.Model_LastWriteChangedEvent;
            this.ProfileBurnModel.IsNextValidatedEvent += base.Model_IsNextValidatedEvent;
            this.ProfileBurnModel.PropertyChanged += ProfileBurnModel_PropertyChanged;
        }

        private void _metadataView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Application.Current.MainWindow.IsEnabled = !this._metadataView.IsVisible;
        }

        private void ProfileBurnModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dispatcher.Invoke marshals the work onto the UI thread, because the metadata window
            // can only be shown or hidden there.
            Dispatcher.Invoke(() =>
            {
                if (e.PropertyName == nameof(this.ProfileBurnModel.CanBurn))
                {
                    if (this.ProfileBurnModel.CanBurn)
                    {
                        this._metadataView.Show();
                        // SetSelectedVehicle fills _installationCenterData.selectedVehicle, which
                        // is then serialized to the file that CloneToolWindow reads at startup.
                        this.ProfileBurnModel.SetSelectedVehicle();
                            
                        var cnn = JsonConvert.SerializeObject(this._installationCenterData.selectedVehicle);
                        var dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelritec", "InstallationCenter");
                        // File.WriteAllText throws if the folder is missing, so the folder is
                        // created first.
                        if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);

                        string FileName = System.IO.Path.Combine(dir, "selectedVehicle.json");
                        System.IO.File.WriteAllText(FileName, cnn);
                        this.VehicleSelected(this._installationCenterData.selectedVehicle);
                        // The vehicle is cleared only after VehicleSelected has received it.
                        this._installationCenterData.selectedVehicle = null;

                    }
                    else this._metadataView.Hide();
                }
            });
        }
        
        public ICommand BurnCommand
        {
            get
            {
                return new RelayCommand(param =>
                    this.ProfileBurnModel.Burn()
                );
            }
        }

        public ICommand NextUnit => new RelayCommand(param => this.OnNextUnit());

        public ICommand CloseBurnCommand
        {
            get
            {
                return new RelayCommand(param =>
                    this.ProfileBurnModel.CloseBurn()
                );
            }
        }

        private void OnNextUnit()
        {
            this._toolCommunication.DoAction("WHCloneTool", ToolCommunication.Action.Applications_CloseToToolbar);
            // If the stage was validated it closes with PassWithExit; otherwise it closes with
            // FailForceRetry.
            var result = this.IsNextValidated ? FinishStatus.PassWithExit : FinishStatus.FailForceRetry;
            base.Close(result, false);
        }
        
        /// <summary>
        /// A wait cursor is shown while the connection is awaited, and the arrow cursor comes back
        /// whatever the result. Owner setup, the serial-number update and data loading run only
        /// after a successful connection.
        /// </summary>
        public override async void OnEntry()
        {
            base.OnEntry();
            Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);

            this._connectToSeeQ.MessageEvent += base.Model_Message;
            this._connectToSeeQ.LastWriteChangedEvent += base.Model_LastWriteChangedEvent;
            this._connectToSeeQ.CloseEvent += new CloseDelegate(base.Close);
            // Connect returns whether the connection succeeded, and NotConnected is then set to
            // the opposite value.
            this.Connected = await this._connectToSeeQ.Connect(true);
            this.NotConnected = !this.Connected;

            Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Arrow);
            if (this.Connected)
            {
                Dispatcher.Invoke(() =>
                {
                    // Setting the owner to the main window keeps the metadata window tied to the
                    // main window.
                    this._metadataView.Owner = Application.Current.MainWindow;
                    base.SerialNumberUpdated(this._installationCenterData.SystemInfo.SerialNumber.SerialNumber);
                    this.ProfileBurnModel.LoadData();
                });
            }
        }

        public override bool OnLeave()
        {
            // Aborting any connection still in progress stops it from finishing after the stage
            // has been left.
            this._connectToSeeQ.AbortConnect();
            try
            {
                // Close(true) closes the window for real, because a plain close only hides it. Any
                // exception is ignored so that base.OnLeave always runs.
                this._metadataView.Close(true);
            }
            catch { }
            return base.OnLeave();
        }

        /// <summary>
        /// The result is the id of the first stage type whose lowercased name contains "clonetool".
        /// It is Guid.Empty when there are no lookup tables or no name matches, because
        /// FirstOrDefault on Guid returns Guid.Empty.
        /// </summary>
        public override Guid StageTypeId => (this._installationCenterData.LookupTables != null) ? this._installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name.ToLower().Contains("clonetool")).Select(x => x.AppReportStageTypeId).FirstOrDefault() : Guid.Empty;

        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {
        }
    }
}
