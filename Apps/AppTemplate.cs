using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvoMex;
using Apps.Components;
using Apps.MVVM;
using Apps.UserControls;
using DataLayer;
using IxteVos;
using Newtonsoft.Json;

namespace Apps
{
    /// <summary>
    /// The window of a tool: title bar, steps, the current stage, navigation and status bar. It
    /// walks the stages with Next and Back, keeps the installation report along them and ends it
    /// when the tool closes.
    /// </summary>
    public abstract class AppTemplate : Window
    {
        protected List<StageTemplate> _stages;
        protected InstallationCenterData _installationCenterData;
        protected ToolCommunication _toolCommunication;
        protected AbstractAppReport _appReport;
        protected UC_Navigation _uc_Navigation;

        private readonly UC_Steps _uc_Steps;
        private readonly UC_StatusBar _uc_StatusBar;
        private readonly ContentControl _stageHost;
        private int _stageIndex;
        private FinishStatus _finishStatus = FinishStatus.NOT_FINISHED;
        private WriteFiles_Result_e _lastWriteResult = WriteFiles_Result_e.OK;
        private bool _toolEnded;

        /// <summary>
        /// Starts a tool: takes the Installation Center's hand-over (icDataJson and
        /// toolCommunication, set on the tool's AppDomain), points DataLayer at its server with its
        /// token and shows the window T(icData, toolCommunication). Without the hand-over the tool
        /// was not opened by the Installation Center, whose login and version checks it needs: it
        /// says so and ends. The Installation Center runs a tool again in the same AppDomain, so
        /// the Application made on the first run stays and the window is shown as a dialog
        /// (Application.Run would shut the thread's dispatcher down for the next run).
        /// </summary>
        public static void ToolInit<T>() where T : Window
        {
            if (Application.Current == null)
            {
                new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown }.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Apps;component/Dictionaries/Dictionary.en-US.xaml") });
            }

            string icDataJson = AppDomain.CurrentDomain.GetData("icDataJson") as string;
            ToolCommunication toolCommunication = AppDomain.CurrentDomain.GetData("toolCommunication") as ToolCommunication;
            if (icDataJson == null || toolCommunication == null)
            {
                MessageBox.Show(BaseModel.FindResource("OpenFromInstallationCenter"), BaseModel.FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            InstallationCenterData icData = JsonConvert.DeserializeObject<InstallationCenterData>(icDataJson);
            WebServiceRequest.WebServiceUrl = icData.WebServiceUrl;
            WebServiceRequest.BackOfficeUrl = icData.BackOfficeUrl;
            WebServiceRequest.AccessToken = icData.AccessToken;

            T window = (T)Activator.CreateInstance(typeof(T), icData, toolCommunication);
            Application.Current.MainWindow = window;
            window.ShowDialog();
        }

        protected AppTemplate(InstallationCenterData icData, ToolCommunication toolCommunication)
        {
            _installationCenterData = icData;
            _toolCommunication = toolCommunication;

            Title = FindResource(FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).ProductName);
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Width = 1200;
            Height = 800;

            WindowBarMain windowBar = new WindowBarMain { Title = Title };
            _uc_Steps = new UC_Steps();
            _uc_Navigation = new UC_Navigation();
            _uc_StatusBar = new UC_StatusBar();
            _stageHost = new ContentControl { Margin = GetAppStagesMargin() };
            DockPanel.SetDock(windowBar, Dock.Top);
            DockPanel.SetDock(_uc_Steps, Dock.Top);
            DockPanel.SetDock(_uc_StatusBar, Dock.Bottom);
            DockPanel.SetDock(_uc_Navigation, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(windowBar);
            panel.Children.Add(_uc_Steps);
            panel.Children.Add(_uc_StatusBar);
            panel.Children.Add(_uc_Navigation);
            panel.Children.Add(_stageHost);
            Content = panel;

            _uc_StatusBar.UpdateLabels(StatusBarField_e.FIELD_USERNAME, icData.UserInfo?.UserName);
            _uc_StatusBar.UpdateLabels(StatusBarField_e.FIELD_VEHICLE, icData.selectedVehicle?.ToString());
            _uc_StatusBar.UpdateLabels(StatusBarField_e.FIELD_SERVERURL, icData.BackOfficeUrl);
            _uc_Navigation.NavigationButtonClicked += Navigation_ButtonClicked;
            _uc_Navigation.NavigationButtonConfirmed += Navigation_ButtonConfirmed;

            CreateReport();
            SetStagesList();
            foreach (StageTemplate stage in _stages)
            {
                stage.Host = this;
                stage.PropertyChanged += Stage_PropertyChanged;
                _uc_Steps.AddStep(stage.Title);
            }

            Loaded += (sender, e) => EnterStage(0);
            Closing += AppTemplate_Closing;
        }

        protected abstract void SetStagesList();

        protected abstract Thickness GetAppStagesMargin();

        /// <summary>
        /// Fills the report the tool made (in its override, before calling this) from the
        /// hand-over: user, site, the tool and its version, and whether reports are kept.
        /// </summary>
        protected virtual void CreateReport()
        {
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
            _appReport.AppVersion = new Tuple<string, string>(version.ProductName, version.ProductVersion);
            _appReport.KeepReports = IC_MEConfigs.Instance.KeepReport;
            if (_installationCenterData.UserInfo != null)
                _appReport.UserInfoId = _installationCenterData.UserInfo.UserInfoId;
            if (_installationCenterData.SelectedSite != null)
                _appReport.SiteId = _installationCenterData.SelectedSite.SitesId;
        }

        /// <summary>
        /// The string resource of the key, or the key itself when no dictionary holds it.
        /// </summary>
        public new string FindResource(string key)
        {
            return TryFindResource(key)?.ToString() ?? key;
        }

        private void EnterStage(int index)
        {
            _stageIndex = index;
            StageTemplate stage = _stages[index];
            _stageHost.Content = stage;
            if (stage.StageReport != null && stage.StageReport.AppReport == null)
                _appReport.OnStageEntry(stage.StageReport);
            _uc_Navigation.SetNavigationButtonContent(NavigationButtonType_e.NEXT, FindResource(index == _stages.Count - 1 ? "Finish" : "Next"));
            UpdateNavigation();
            stage.OnEntry();
            _uc_StatusBar.CB_Reconnect = stage.CB_Reconnect;
            _uc_StatusBar.CB_ReconnectAsync = stage.CB_ReconnectAsync;
            _uc_StatusBar.UpdateReconnectButton(stage.CB_Reconnect != null || stage.CB_ReconnectAsync != null);
        }

        private void UpdateNavigation()
        {
            StageTemplate stage = _stages[_stageIndex];
            _uc_Navigation.StageValidationChanged(this, new StageValidationChangedEventArgs(stage.IsNextValidated || stage.AlwaysEnable, _stageIndex > 0), false);
        }

        private void Stage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StageTemplate.IsNextValidated) && sender == _stages[_stageIndex])
                UpdateNavigation();
        }

        /// <summary>
        /// The stage is left only when its OnLeave agrees; Cancel ends the tool after asking.
        /// </summary>
        private void Navigation_ButtonClicked(object sender, NavigationButtonClickedEventArgs e)
        {
            if (e.NavigationButtonType == NavigationButtonType_e.CANCEL)
                CloseTool(FinishStatus.NOT_FINISHED, true);
            else if (_stages[_stageIndex].OnLeave())
                _uc_Navigation.NavigationConfirmed = true;
        }

        /// <summary>
        /// Next on the last stage finishes the tool.
        /// </summary>
        private void Navigation_ButtonConfirmed(object sender, NavigationButtonClickedEventArgs e)
        {
            _appReport.OnStageLeave(_stages[_stageIndex].StageReport);
            if (e.NavigationButtonType == NavigationButtonType_e.NEXT && _stageIndex == _stages.Count - 1)
            {
                EndTool(FinishStatus.FINISHED);
                return;
            }
            _uc_Steps.NavigationButtonClicked(sender, e);
            EnterStage(_stageIndex + (e.NavigationButtonType == NavigationButtonType_e.NEXT ? 1 : -1));
        }

        /// <summary>
        /// A stage's Close: ends the report with this finish status and closes the tool; with
        /// warningInClose the user is asked first.
        /// </summary>
        internal void CloseTool(FinishStatus finishStatus, bool warningInClose)
        {
            if (warningInClose && MessageBox.Show(this, FindResource("CloseToolWarning"), Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;
            _stages[_stageIndex].OnLeave();
            EndTool(finishStatus);
        }

        private void EndTool(FinishStatus finishStatus)
        {
            _finishStatus = finishStatus;
            _toolEnded = true;
            Close();
        }

        /// <summary>
        /// However the window closes, the report ends once: with the finish status of the tool
        /// (NOT_FINISHED when the window was just closed), or the error of a last write that failed.
        /// </summary>
        private void AppTemplate_Closing(object sender, CancelEventArgs e)
        {
            if (!_toolEnded)
                _stages[_stageIndex].OnLeave();
            if (_appReport == null || _appReport.ReportAlreadySent)
                return;
            if (_finishStatus == FinishStatus.FINISHED && _lastWriteResult == WriteFiles_Result_e.SERIAL_NUMBER_CHANGED)
                _finishStatus = FinishStatus.ERR_SN_CHANGED;
            else if (_finishStatus == FinishStatus.FINISHED && _lastWriteResult == WriteFiles_Result_e.FAILED_TO_VERIFY)
                _finishStatus = FinishStatus.ERR_FFS_NOT_VERIFIED;
            var finishStatusType = _installationCenterData.LookupTables?.AppReportFinishStatusTypes?.FirstOrDefault(x => x.Name == _finishStatus.ToString());
            if (finishStatusType != null)
                _appReport.AppReportFinishStatusTypeId = finishStatusType.AppReportFinishStatusTypeId;
            try
            {
                _appReport.EndDateTime = DateTime.UtcNow;
                _appReport.ReportAlreadySent = true;
            }
            catch (Exception)
            {
                // The report stays on disk, unsent.
                MessageBox.Show(this, FindResource("ReportNotSent"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        internal void SerialNumberUpdated(string serialNumber)
        {
            _uc_StatusBar.UpdateLabels(StatusBarField_e.FIELD_SN, serialNumber);
            _appReport.SerialNumber = serialNumber;
        }

        internal void VehicleSelected(SelectedVehicle vehicle)
        {
            _uc_StatusBar.UpdateLabels(StatusBarField_e.FIELD_VEHICLE, vehicle?.ToString());
        }

        internal void LastWriteChanged(WriteFiles_Result_e result)
        {
            _lastWriteResult = result;
        }
    }
}
