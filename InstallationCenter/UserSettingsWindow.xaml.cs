/*
 * Shows user settings: a unit-system checkbox, the installed versions of the application and its
 * tools, network adapter repair and restore, and, for users with a given role, the source of the
 * firmware update configuration. The unit choice is only reported to subscribers through
 * SettingsChanged. Adapters are discovered through PowerShell when the adapter list is opened, and
 * the fix and restore buttons then run the selected Adapter's async operations while the window is
 * disabled, with progress marshalled to the UI thread. Firmware settings live in a JSON file under
 * common application data, filled by extracting a user-chosen zip and switched between local and
 * server sources.
 */
using InstallationCenter.NetworkAdapter;
using InstallationCenter.UserControls;
using SOLSANEX.SharedModels.AppSettings;
using AlvoMex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management.Automation;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace InstallationCenter
{
    /// <summary>
    /// Interaction logic for UserSettingsWindow.xaml
    /// </summary>
    public partial class UserSettingsWindow : Window, INotifyPropertyChanged
    {
        public delegate void SettingsChangedEventHandler(object sender, UserSettingsEventArgs  e);

        public event SettingsChangedEventHandler SettingsChanged;
        /// <summary>
        /// Backs the selected adapter. SetField raises PropertyChanged so bindings to Adapter see
        /// the change.
        /// </summary>
        private Adapter _adapter = null;
        /// <summary>
        /// Folder that holds the extracted firmware files and FwUpdateConfig.json. It is set in the
        /// constructor.
        /// </summary>
        private string _fwPath;
        /// <summary>
        /// True while the code itself resets the source toggle, so TglSource_OptionToggle ignores
        /// that change.
        /// </summary>
        private bool _skip = false;
        public Adapter Adapter { get { return _adapter; } set { SetField(ref _adapter, value); } }
        public ObservableCollection<Adapter> Adapters { get; set; } = new ObservableCollection<Adapter>();
        
        public UserSettingsWindow(Apps.InstallationCenterData icData)
        {
            InitializeComponent();

            this.grpNetworkAdapter.Visibility = Visibility.Visible;
            // Progress reported by adapter operations drives prgProgress through
            // Adapter_ProgressChangedEvent.
            Adapter.ProgressChangedEvent += Adapter_ProgressChangedEvent;

            // A null preference is shown as unchecked.
            this.cb_useImperial.IsChecked = (icData.UserInfo.UseImperialUnits ?? false);


            // Maps each version-panel group to its tool names. GetVersion uses each name both as
            // the folder and executable name and as the resource key for the display name.
            var dicTools = new Dictionary<string, List<string>>() {
                { "Connect", new List<string>(){ "VehicleDBTool", "WizardTool", "CalibrationTool", "AlertConfigTool", "PeripheralsTool", "CertificationTool" } },
                { "CloneTool", new List<string>(){ "WHCloneTool", "MasterTemplateTool" } },
                { "Shield", new List<string>(){ "ShieldTool", "AlertConfigShieldTool", "ShieldActivatorTool", "FisheyeTool", "FisheyeWideTool" }},
                { "Tools", new List<string>(){ "SystemValidationTool", "FwUpdateTool", "CANSeeTool" } },
            };

            var exec = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "InstallationCenter.exe");
            var execVersion = FileVersionInfo.GetVersionInfo(exec);

            // The heading line is the title resource, " v" and the file version of
            // InstallationCenter.exe in the base directory.
            var fullname = this.FindResource("InstallationCenterTitle")?.ToString() + " v" + execVersion.FileVersion + "\n";
            this.txtIC.Text = fullname;
            this.txtConnect.Text = GetVersion(dicTools, "Connect");
            this.txtCloneTool.Text = GetVersion(dicTools, "CloneTool");
            this.txtShield.Text = GetVersion(dicTools, "Shield");
            this.txtTools.Text = GetVersion(dicTools, "Tools");

            var common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            this._fwPath = Path.Combine(common, "Pelritec", "InstallationCenter", "FwFiles");

            // Firmware settings are shown, and loaded, only for users whose roles contain
            // "IC_FW_LOCAL_CONFIG".
            this.grpFwUpdate.Visibility = icData.UserInfo.UserRoles.Contains("IC_FW_LOCAL_CONFIG") ? Visibility.Visible : Visibility.Collapsed;

            if (this.grpFwUpdate.Visibility == Visibility.Visible)
                LoadFwSettings();
        }

        private string GetVersion(Dictionary<string, List<String>> dicTools, string key)
        {
            var result = "";
            foreach (var item in dicTools[key])
            {
                var exec = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, item);
                if (File.Exists(System.IO.Path.Combine(exec, item + ".exe")))
                {
                    var execVersion = FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(exec, item + ".exe"));
                    result += "    " + this.FindResource(item)?.ToString() + " v" + execVersion.FileVersion + "\n";
                }
                else
                    result += "    " + this.FindResource(item)?.ToString() + " " + "<not installed>" + "\n";
            }

            return result;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update on the UI thread and blocks the calling thread until
        /// it has run, because the progress bar can only be touched from the UI thread.
        /// </summary>
        private void Adapter_ProgressChangedEvent(object sender, ProgressChangedEventArgs e)
        {
            // This method is called on a background thread
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.prgProgress.Value = e.ProgressPercentage;
            }
            ));
        }

        #region Notifications
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Assigns the value and raises PropertyChanged every time, even when the value is
        /// unchanged. CallerMemberName supplies the name, e.g. "Adapter" from the Adapter setter.
        /// </summary>
        protected void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
        #endregion

        /// <summary>
        /// Raises SettingsChanged with the checkbox's current nullable state. Nothing is saved
        /// here, so keeping the choice is up to subscribers.
        /// </summary>
        public void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            if (this.SettingsChanged != null)
            {
                this.SettingsChanged(this, new UserSettingsEventArgs() { UseImperialUnits = this.cb_useImperial.IsChecked });
            }
        }

        /// <summary>
        /// Runs load, fix, load and verify in sequence on the selected adapter while the window is
        /// disabled. The code treats true from the fixing pass as changes made and true from the
        /// verifying pass as errors remaining. Data is reloaded between the passes so the check
        /// sees the state after the fix.
        /// </summary>
        private async void ButtonFix_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;
            this.cnvUpdate.Visibility = Visibility.Visible;

            // Load adapter data
            txtProgress.Text = "Load Data";
            await Adapter.LoadData();

            // Remove any incorrect entries
            txtProgress.Text = "Fix Data";
            bool result = await Adapter.ProcessData(true) ;
            if (result)
            {
                // Load adapter data
                txtProgress.Text = "Load Data";
                await Adapter.LoadData();

                txtProgress.Text = "Verify Data";
                result = await Adapter.ProcessData(false);
                if (!result)
                    MessageBox.Show("Completed and verified", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("Completed with errors", "Information", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
                MessageBox.Show("Completed without changes", "Information", MessageBoxButton.OK, MessageBoxImage.Information);

            this.cnvUpdate.Visibility = Visibility.Hidden;
            this.IsEnabled = true;
        }

        private async void ButtonRestore_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the selected adapter's permanent address. Only on confirmation
            // is its File passed to Restore.
            var d = new SelectAdapter(Adapter.PermanentAddress);
            if (d.ShowDialog().GetValueOrDefault())          
            {
                this.IsEnabled = false;
                txtProgress.Text = "Restore";
                this.cnvUpdate.Visibility = Visibility.Visible;
                await Adapter.Restore(d.File);
                MessageBox.Show("Complete");
                this.cnvUpdate.Visibility = Visibility.Hidden;
                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enumerates adapters only until some are found. Once Adapters is non-empty, later
        /// openings return at once, while an empty result makes the next opening query again.
        /// </summary>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            if (Adapters.Count > 0)
                return;
            Mouse.SetCursor(Cursors.Wait);
            // Runs Get-NetAdapter in-process and blocks the UI thread until it returns, hence the
            // wait cursor around it.
            Collection<PSObject> PSOutput = PowerShell.Create().AddCommand("Get-NetAdapter").Invoke();
            foreach (PSObject o in PSOutput)
            {
                var interfaceType = Convert.ToInt32(o.Properties["InterfaceType"].Value);
                var mediaConn = Convert.ToInt32(o.Properties["MediaConnectState"].Value);
                var mediaType = Convert.ToInt32(o.Properties["NdisPhysicalMedium"].Value);
                var isVirtual = Convert.ToBoolean(o.Properties["Virtual"].Value);

                // Keeps only adapters that are not virtual and whose interface type, connection
                // state and physical medium match these fixed codes.
                if (interfaceType != 71 && mediaConn == 1 && mediaType == 14 && !isVirtual)
                {                   
                    Adapters.Add(new Adapter(o.Properties["Name"].Value.ToString(), o.Properties["PermanentAddress"].Value.ToString()));
                }
            }
            if (Adapters.Count > 0)
            {
                // Fix and Restore are enabled here only after Adapter has been set, so their
                // handlers run against a chosen adapter.
                Adapter = Adapters.First();
                this.btnRestore.IsEnabled = true;
                this.btnFix.IsEnabled = true;
            }
            Mouse.SetCursor(Cursors.Arrow);
        }

        #region Firmware update settings
        /// <summary>
        /// Extracts the given zip file.
        /// </summary>
        /// <param name="sourceArchiveFileName">the zip file.</param>
        /// <param name="destinationDirectoryName">Where to save.</param>
        public static void ExtractZip(string sourceArchiveFileName, string destinationDirectoryName)
        {
            // Normalizes the target to a full path ending in a separator. Without it, the prefix
            // check below could match a sibling folder such as "FwFiles2" when the target is
            // "FwFiles".
            var destinationFullPath = Path.GetFullPath(Path.Combine(destinationDirectoryName, "."));
            if (!destinationFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                destinationFullPath += Path.DirectorySeparatorChar;

            using (var archive = ZipFile.Open(sourceArchiveFileName, ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    var entryOutputPath = Path.GetFullPath(Path.Combine(destinationFullPath, entry.FullName));
                    // An entry whose resolved path leaves the target folder, such as "../x.bin",
                    // is skipped rather than extracted.
                    if (!entryOutputPath.StartsWith(destinationFullPath, StringComparison.OrdinalIgnoreCase))
                        continue;

                    var entryOutputDirectory = Path.GetDirectoryName(entryOutputPath);
                    if (!Directory.Exists(entryOutputDirectory))
                    {
                        Directory.CreateDirectory(entryOutputDirectory);
                    }

                    // A directory entry such as "sub/" has an empty file name, so only its folder
                    // is created. Files that already exist are overwritten.
                    if (!String.IsNullOrEmpty(Path.GetFileName(entryOutputPath)))
                        entry.ExtractToFile(entryOutputPath, overwrite: true);
                }
            }
        }

        /// <summary>
        /// Returns null when the config file is missing or when reading or parsing it throws.
        /// </summary>
        private FwUpdateConfig GetFwConfig()
        {
            FwUpdateConfig result = null;

            try
            {
                if (File.Exists(Path.Combine(this._fwPath, "FwUpdateConfig.json")))
                {
                    var text = File.ReadAllText(Path.Combine(this._fwPath, "FwUpdateConfig.json"));
                    result = JsonConvert.DeserializeObject<FwUpdateConfig>(text);
                }
            }
            catch { }

            return result;
        }

        private void LoadFwSettings()
        {
            var fwcfg = GetFwConfig();
            // The toggle is on only when a config exists and its Source equals "local" ignoring
            // case. A missing config or a null Source leaves it off, and the config buttons follow
            // the toggle.
            this.tglSource.Toggled = (fwcfg != null) && (fwcfg.Source?.ToLower() == "local");
            SetButtons(this.tglSource.Toggled);
        }

        private void SetButtons(bool enabled)
        {
            this.btnLoadConfig.IsEnabled = enabled;
            this.btnViewConfig.IsEnabled = enabled;
            this.btnClearConfig.IsEnabled = enabled;
        }

        /// <summary>
        /// Handles a toggle by the user. With no config yet, the user must pick a zip, and
        /// cancelling resets the toggle to off under _skip so this handler ignores the reset. With
        /// a config, Source is flipped and the file rewritten.
        /// </summary>
        private void TglSource_OptionToggle(object sender, EventArgs e)
        {
            if (this._skip)
                return;

            var fwcfg = GetFwConfig();
            if (fwcfg == null)
            {
                if (!LoadConfig())
                {
                    this._skip = true;
                    this.tglSource.Toggled = false;
                    this._skip = false;
                }
            }
            else
            {
                // Any Source other than "local", including null, becomes "local", and "local"
                // becomes "server".
                fwcfg.Source = fwcfg.Source?.ToLower() == "local" ? "server" : "local";
                var output = JsonConvert.SerializeObject(fwcfg, Formatting.Indented);
                File.WriteAllText(Path.Combine(this._fwPath, "FwUpdateConfig.json"), output);
                SetButtons(this.tglSource.Toggled);
            }
        }

        /// <summary>
        /// Returns false when the dialog is cancelled. Otherwise it extracts the chosen zip into
        /// _fwPath, overwriting files with the same name, and reloads the toggle state from the
        /// extracted config.
        /// </summary>
        private bool LoadConfig()
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension
            openFileDlg.DefaultExt = ".zip";
            openFileDlg.Filter = "Zip Files (*.zip)|*.zip";


            // Display OpenFileDialog by calling ShowDialog method
            if (openFileDlg.ShowDialog() == true)
            {
                ExtractZip(openFileDlg.FileName, this._fwPath);
                LoadFwSettings();
                return true;
            }
            else return false;
        }

        private void btnLoadConfig_Click(object sender, RoutedEventArgs e)
        {
            LoadConfig();
        }

        private void btnViewConfig_Click(object sender, RoutedEventArgs e)
        {
            var fwcfg = GetFwConfig();
            var output = "";
            // Builds one line per product with its firmware and boot versions.
            foreach (var item in fwcfg.Products)
            {
                output += $"Prod: {item.ProductName}  Firmware: {item.MestVersion}  Boot: {item.BootVersion}\n";

            }
            MessageBox.Show(output, "Firmware Configurations", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void btnClearConfig_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure?", "Clear Config", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Deleting the config makes LoadFwSettings turn the toggle and the config buttons
                // off.
                File.Delete(Path.Combine(this._fwPath, "FwUpdateConfig.json"));
                LoadFwSettings();
            }
        }
        #endregion
    }

}
