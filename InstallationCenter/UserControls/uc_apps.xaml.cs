/*
 * Shows launch buttons for installation tools and runs each tool's executable inside its own
 * AppDomain in this process. Enable sets each button's tooltip, its visibility from the user's
 * roles, and its enabled state from the disabled list. OpenTool checks that the exe exists, that
 * its ProductName matches the tool name, and that its ProductVersion matches the expected version.
 * It then passes the serialized InstallationCenterData and one shared ToolCommunication object
 * into the tool's domain and runs the assembly on the calling thread. Tools report back through
 * ToolCommunication.ActionEvent, which updates the selected vehicle and can start another tool or
 * repeat the clone tool.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using SOLSANEX.SharedModels;
using AlvoMex;

namespace InstallationCenter.UserControls
{
    /// <summary>
    /// Interaction logic for UC_Apps.xaml
    /// </summary>
    public partial class UC_Apps : UserControl
    {
        /// <summary>
        /// Created once per control and handed to every tool domain through SetData, so all tools
        /// raise ActionEvent on this same instance.
        /// </summary>
        ToolCommunication _toolCommunication;
        public List<InstallationSoftwareAppVersionModel> InstallationSoftwareAppVersions { get; set; }
        public Apps.InstallationCenterData InstallationCenterData { get; set; }

        public InstallationCenterWindow ICWindow { get; set; }

        public bool ToolLoaded { get; set; }

        /// <summary>
        /// Tool domains keyed by tool name; a domain is created the first time a tool opens and
        /// reused on later opens of the same tool.
        /// </summary>
        private Dictionary<string, AppDomain> _domains = new Dictionary<string, AppDomain>();

        /// <summary>
        /// Loop flag for ButtonWHCloneTool_Click: it is cleared before each run and set again when
        /// a tool sends OpenWhmclonetool, which makes the clone tool open again.
        /// </summary>
        bool _nextUnit = true;


        public UC_Apps()
        {
            InitializeComponent();
            txtConnect.Visibility = Visibility.Hidden;
            txtShield.Visibility = Visibility.Hidden;
            txtCloneTool.Visibility = Visibility.Hidden;
            _toolCommunication = (ToolCommunication)AppDomain.CurrentDomain.CreateInstanceAndUnwrap(typeof(ToolCommunication).Assembly.FullName, typeof(ToolCommunication).FullName);
            _toolCommunication.ActionEvent += ToolCommunication_ActionEvent;
            // The CANSeeTool button has no entry in GetAppButton, so Enable never sets its tooltip
            // and it is set here instead.
            AB_CANSeeTool.ToolTipText = GetAppVersion("CANSeeTool");
        }

        /// <summary>
        /// Looks for BaseDirectory\tool\tool.exe and returns "&lt;resource text&gt;
        /// v&lt;FileVersion&gt;" followed by two line breaks, or "&lt;tool&gt; &lt;not
        /// installed&gt;" when the exe is absent; FindResource throws if the tool name has no
        /// resource.
        /// </summary>
        private string GetAppVersion(string tool)
        {
            string ret = "";
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tool);
            if (File.Exists(Path.Combine(dir, tool + ".exe")))
                ret += this.FindResource(tool)?.ToString() + " v" + FileVersionInfo.GetVersionInfo(Path.Combine(dir, tool + ".exe")).FileVersion + "\n\n";
            else
                ret += tool + " <not installed>\n\n";
            return ret;
        }

        /// <summary>
        /// Connect and Disconnect carry the selected vehicle as JSON in args[0]. A Connect from
        /// VehicleDBTool opens WizardTool, and a Connect from WizardTool opens VehicleDBTool with
        /// FromTool set to "WizardTool".
        /// </summary>
        private void ToolCommunication_ActionEvent(string toolSender, ToolCommunication.Action action, params string[] args)
        {
            if (action == ToolCommunication.Action.Connect || action == ToolCommunication.Action.Disconnect)
                InstallationCenterData.selectedVehicle = JsonConvert.DeserializeObject<Apps.SelectedVehicle>(args[0]);
            if (action == ToolCommunication.Action.Connect)
            {
                if (toolSender == "VehicleDBTool")
                    OpenTool("WizardTool");
                if (toolSender == "WizardTool")
                    OpenTool("VehicleDBTool", "WizardTool");
            }
            if (action == ToolCommunication.Action.OpenWhmclonetool)
                _nextUnit = true;
        }

        /// <summary>
        /// Does nothing if either role collection is null. Keys with no button return null from
        /// GetAppButton and are skipped. disabledTools must not be null, because every matched
        /// button checks it.
        /// </summary>
        public void Enable(Dictionary<string, Dictionary<string, List<string>>> appAllowedRoles, List<string> userRoles, List<string> disabledTools)
        {
            if (appAllowedRoles == null || userRoles == null)
                return;
            foreach (var appName in appAllowedRoles.Keys)
            {
                UC_AppButton appButton = GetAppButton(appName);
                EnableDisableAppButton(appAllowedRoles, userRoles, appName, appButton, disabledTools);
            }
        }

        /// <summary>
        /// Any name not listed returns null, for example "CloneTool", "SeeQUpdateTool" or
        /// "CANSeeTool".
        /// </summary>
        public UC_AppButton GetAppButton(string appName)
        {
            switch (appName)
            {
                case "WizardTool":
                    return AB_Wizard;
                case "WHCloneTool":
                    return AB_WHCloneTool;
                case "ShieldTool":
                    return AB_Shield;
                case "ShieldActivatorTool":
                    return AB_ShieldValidator;
                case "AlertConfigShieldTool":
                    return AB_AlertConfigShield;
                case "AlertConfigTool":
                    return AB_AlertConfig;
                case "PeripheralsTool":
                    return AB_Peripherals;
                case "VehicleDBTool":
                    return AB_VehicleDB;
                case "CalibrationTool":
                    return AB_CalibrationTool;
                case "CertificationTool":
                    return AB_Certification;
                case "MasterTemplateTool":
                    return AB_MasterTemplateTool;
                case "FisheyeTool":
                    return AB_FisheyeTool;
                case "FisheyeWideTool":
                    return AB_FisheyeWideTool;
                case "FwUpdateTool":
                    return AB_FwUpdateTool;
                case "SystemValidationTool":
                    return AB_SystemValidation;
                default:
                    return null;
            }
        }

        private void EnableDisableAppButton(Dictionary<string, Dictionary<string, List<string>>> appAllowedRoles, List<string> userRoles, string appName, UC_AppButton appButton, List<string> disabledTools)
        {
            if (appButton == null)
                return;

            appButton.ToolTipText = GetAppVersion(appName);
            // The button starts hidden and becomes visible only when the app's "role" list shares
            // at least one role with the user; for example ["Installer","Admin"] and a user with
            // ["Installer"] gives a visible button.
            appButton.Visibility = Visibility.Hidden;
            if (appAllowedRoles[appName].Count > 0 && appAllowedRoles[appName]["role"].Any(x => userRoles.Contains(x)))
            {
                appButton.Visibility = Visibility.Visible;
                // Tag may hold a TextBlock label that is shown together with the button.
                if (appButton.Tag != null)
                    (appButton.Tag as TextBlock).Visibility = Visibility.Visible;
            }
            // The enabled state is set whether or not the button is visible.
            appButton.IsEnabled = !disabledTools.Contains(appName);
        }


        private void ButtonWizard_Click(object sender, RoutedEventArgs e)
        {
            // Each wizard launch starts from a new, empty system info object.
            InstallationCenterData.SystemInfo = new Models.ME8SystemInfo();
            OpenTool("WizardTool");
        }

        private void ButtonCloneTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("CloneTool");
        }

        private void ButtonWHCloneTool_Click(object sender, RoutedEventArgs e)
        {
            // Each pass clears the flag and runs the clone tool to completion. If the tool raised
            // OpenWhmclonetool during that run, the flag is true again and the tool reopens for
            // the next unit.
            do
            {
                _nextUnit = false;
                OpenTool("WHCloneTool");
            } while (_nextUnit);
        }

        private void ButtonVehicleDB_Click(object sender, RoutedEventArgs e)
        {
            // Clears the selected vehicle so that the vehicle database tool starts with no
            // vehicle.
            InstallationCenterData.selectedVehicle = null;
            OpenTool("VehicleDBTool");
        }

        public void ButtonSetting_Click(object sender, RoutedEventArgs e)
        {
            // Any exception while creating or showing the settings dialog is ignored and no
            // message is shown; changes from the dialog are forwarded to ICWindow.
            try
            {
                UserSettingsWindow settingWindow = new UserSettingsWindow(InstallationCenterData);
                settingWindow.SettingsChanged += ICWindow.UC_userSettings_Changed;

                settingWindow.ShowDialog();

            }
            catch (Exception) { }
        }

        private void ButtonShield_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("ShieldTool");
        }
        private void ButtonAlertConfig_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("AlertConfigTool");
        }
        private void ButtonAlertConfigShield_OnClick(object sender, RoutedEventArgs e)
        {
            OpenTool("AlertConfigShieldTool");
        }
        
        private void ButtonShieldValidator_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("ShieldActivatorTool");
        }

        private void ButtonPeripherals_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("PeripheralsTool");
        }

        private void ButtonCertification_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("CertificationTool");
        }

        private void ButtonCalibrationTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("CalibrationTool");
        }

        private void ButtonCertTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("CertificationTool");
        }

        private void ButtonSeeQUpdate_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("SeeQUpdateTool");
        }

        private void ButtonFixTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("FixTool");
        }

        private void ButtonMasterTemplateTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("MasterTemplateTool");
        }

        private void FisheyeTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("FisheyeTool");
        }

        private void FisheyeWideTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("FisheyeWideTool");
        }

        private void FwUpdateTool_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("FwUpdateTool");
        }

        private void AB_SystemValidation_Click(object sender, RoutedEventArgs e)
        {
            OpenTool("SystemValidationTool");
        }

        private void ButtonCANSeeTool_Click(object sender, RoutedEventArgs e)
        {
            // CANSeeTool runs as a separate process, not in an AppDomain, and skips OpenTool's
            // name and version checks. WaitForExit blocks this handler until the process closes.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CANSeeTool");
            Process process = new Process();
            process.StartInfo.FileName = "CANSeeTool.exe";
            process.StartInfo.WorkingDirectory = path;
            process.Start();
            process.WaitForExit();
        }

        public void OpenTool(string app, string fromTool = "IC")
        {
            // FromTool is set before the data is serialized, so the tool receives the name of
            // whoever opened it.
            InstallationCenterData.FromTool = fromTool;
            // For example "ShieldTool" resolves to BaseDirectory\ShieldTool\ShieldTool.exe.
            string appPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, app, app + ".exe");

            // A missing exe is reported with a message box and nothing opens.
            if (!File.Exists(appPath))
            {
                MessageBox.Show("Tool file not found", "Open Tool", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(appPath);
            // The exe's ProductName must equal the folder name exactly.
            if (app != fv.ProductName)
            {
                MessageBox.Show("Wrong tool file", "Open Tool", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // InstallationSoftwareAppVersions must contain an entry for app; if it has none, First
            // throws before the try block is reached.
            if (InstallationSoftwareAppVersions.Where(x => x.InstallationSoftwareAppType.Name == app).First().Version != fv.ProductVersion)
            {
                MessageBox.Show("Wrong version file", "Open Tool", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!_domains.ContainsKey(app))
            {
                // ApplicationBase is the tool's own folder so the tool's dependencies resolve
                // there, and the tool reads its own .exe.config. MultiDomain lets assemblies be
                // shared across domains.
                AppDomainSetup ads = new AppDomainSetup()
                {
                    ApplicationBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, app),
                    LoaderOptimization = LoaderOptimization.MultiDomain,
                    ConfigurationFile = appPath+".config"
                };
                AppDomain appDomain = AppDomain.CreateDomain(app, AppDomain.CurrentDomain.Evidence, ads);
                _domains.Add(app, appDomain);
            }

            // The data is refreshed on every open, including reused domains, so the tool sees the
            // current state under the keys "icDataJson" and "toolCommunication".
            _domains[app].SetData("icDataJson", JsonConvert.SerializeObject(InstallationCenterData));
            _domains[app].SetData("toolCommunication", _toolCommunication);
            try
            {
                // ExecuteAssembly returns only when the tool's entry point does, so ToolLoaded and
                // the wait cursor cover the whole tool session.
                ToolLoaded = true;
                Mouse.SetCursor(Cursors.Wait);
                _domains[app].ExecuteAssembly(appPath);
            }
            catch(Exception ex)
            {
                // Exceptions from the tool are shown as a message box and are not rethrown.
                MessageBox.Show(ex.Message, "Open Tool", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {

                // The cursor and ToolLoaded are restored even when the tool fails.
                Mouse.SetCursor(Cursors.Arrow);

                ToolLoaded = false;
            }
        }
    }
}
