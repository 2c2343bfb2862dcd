using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxteVos;

namespace Apps
{
    /// <summary>
    /// A stage of a tool: the view model its view binds to and the control that hosts the view.
    /// The tool window (AppTemplate) enters and leaves it, and follows its Next validation.
    /// </summary>
    public abstract class StageTemplate : UserControl, INotifyPropertyChanged
    {
        protected InstallationCenterData _installationCenterData;
        protected StageReport _stageReport;
        protected Grid _stageGrid;
        protected MessageBoxOptions _rightToLeft;
        private bool _isNextValidated;

        /// <summary>
        /// Set by the tool window that shows this stage.
        /// </summary>
        internal AppTemplate Host { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public Callback_Reconnect CB_Reconnect;
        public Callback_ReconnectAsync CB_ReconnectAsync;

        /// <summary>
        /// The stage report is made here, so StageTypeId may read the lookup tables of icData; a
        /// stage built without them (icData null) has none.
        /// </summary>
        protected StageTemplate(string title, InstallationCenterData icData)
        {
            Title = title;
            _installationCenterData = icData;
            if (icData != null)
            {
                _stageReport = new StageReport(StageTypeId);
            }
            _rightToLeft = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : MessageBoxOptions.None;
            _stageGrid = new Grid();
            Content = _stageGrid;
            Loaded += GUIBuilder;
        }

        public string Title { get; private set; }

        public StageReport StageReport => _stageReport;

        public abstract Guid StageTypeId { get; }

        protected abstract void GUIBuilder(object sender, RoutedEventArgs e);

        public virtual void OnEntry()
        {
            if (_stageReport != null)
            {
                _stageReport.StageEntryDateTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns whether the stage may be left.
        /// </summary>
        public virtual bool OnLeave()
        {
            return true;
        }

        public void AddView(UserControl view)
        {
            _stageGrid.Children.Add(view);
        }

        public bool IsNextValidated
        {
            get => _isNextValidated;
            set
            {
                _isNextValidated = value;
                OnPropertyChanged(nameof(IsNextValidated));
            }
        }

        /// <summary>
        /// Next stays enabled whatever IsNextValidated says.
        /// </summary>
        public bool AlwaysEnable { get; set; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// The string resource of the key, or the key itself when no dictionary holds it.
        /// </summary>
        public new string FindResource(string key)
        {
            return TryFindResource(key)?.ToString() ?? key;
        }

        public MessageBoxResult Model_Message(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return Dispatcher.Invoke(() =>
            {
                Window owner = Window.GetWindow(this);
                return owner != null ? MessageBox.Show(owner, text, caption, button, icon, defaultResult, _rightToLeft) : MessageBox.Show(text, caption, button, icon, defaultResult, _rightToLeft);
            });
        }

        public void Model_LastWriteChangedEvent(WriteFiles_Result_e result)
        {
            LastWriteChanged(result);
        }

        public void Model_IsNextValidatedEvent(bool valid)
        {
            IsNextValidated = valid;
        }

        /// <summary>
        /// Ends the tool with this finish status (see AppTemplate.CloseTool).
        /// </summary>
        public void Close(FinishStatus finishStatus, bool warningInClose = false)
        {
            Dispatcher.Invoke(() => Host?.CloseTool(finishStatus, warningInClose));
        }

        protected void SerialNumberUpdated(string serialNumber)
        {
            Host?.SerialNumberUpdated(serialNumber);
        }

        protected void VehicleSelected(SelectedVehicle vehicle)
        {
            Host?.VehicleSelected(vehicle);
        }

        protected void LastWriteChanged(WriteFiles_Result_e result)
        {
            Host?.LastWriteChanged(result);
        }

        /// <summary>
        /// The tool window the control is in.
        /// </summary>
        protected object GetApp(DependencyObject dependencyObject)
        {
            return Window.GetWindow(dependencyObject) ?? Application.Current.MainWindow;
        }

        /// <summary>
        /// Reads the unit's whole FFS and adds it to the stage report as one zip, name.zip.
        /// </summary>
        public void AddFullFFS(string name)
        {
            var ffs = new Dictionary<string, string>();
            MT_FfsIo.Instance.ReadFullFfs(ref ffs);
            using (var zip = new MemoryStream())
            {
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                {
                    foreach (var file in ffs)
                    {
                        using (var entry = new StreamWriter(archive.CreateEntry(file.Key).Open(), Encoding.Default))
                        {
                            entry.Write(file.Value);
                        }
                    }
                }
                _stageReport.AddFile(name + ".zip", zip.ToArray(), _installationCenterData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
            }
        }
    }
}
